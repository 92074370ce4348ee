/// <summary>
/// Turns a parsed function call into an expression whose operands are converted up front, then
/// rebuilds FunctionCallToken instances from those operands, either per cell or from supplied
/// operand arrays. Row and Column reference arguments and the lookup index argument are prepared
/// before the general loop. ReplaceReference and ShiftReferences return copies with the same
/// function, context and flags.
/// </summary>
internal class FormulaTokenList : ExpressionBase
{
	private IFunctionDefinition sourceSheet;

	/// <summary>
	/// When true, rebuilt operands use Array flags in place of each argument's own flags.
	/// </summary>
	private bool isRootLevel;

	private ArgumentList sourceTokens;

	private bool isSharedSubtree;

	/// <summary>
	/// Lazily allocated by BuildFunction and reused on later calls; its slots start null.
	/// </summary>
	private Token[] cachedOperands;

	public FormulaTokenList(FunctionCallToken token, ParseContext context, EvalFlags flags)
		: base(context, EvaluateOperands(token, context, flags))
	{
		sourceSheet = token.Owner();
		sourceTokens = sourceSheet.GetArguments();
		isRootLevel = FunctionCallToken.IsValueTypeMatch(context, flags);
		// Only this constructor sets true; copies keep their source's value.
		isSharedSubtree = true;
	}

	private FormulaTokenList(IFunctionDefinition function, ParseContext context, Expression[] items, bool sharedSubtree)
		: base(context, items)
	{
		sourceSheet = function;
		sourceTokens = function.GetArguments();
		isSharedSubtree = sharedSubtree;
	}

	private static Expression[] EvaluateOperands(FunctionCallToken token, ParseContext context, EvalFlags flags)
	{
		IFunctionDefinition function = token.Owner();
		Token[] operands = token.Operands();
		Expression[] array = new Expression[operands.Length];
		OpCode opCode = function.GetOpCode();
		switch (opCode)
		{
		case OpCode.Row:
			array[0] = EvaluateReferenceArgument(operands[0], context, true);
			break;
		case OpCode.Column:
			array[0] = EvaluateReferenceArgument(operands[0], context, false);
			break;
		case OpCode.HLookup:
			array[2] = EvaluateIndexArgument(operands[2], context, true);
			break;
		case OpCode.VLookup:
			array[2] = EvaluateIndexArgument(operands[2], context, false);
			break;
		}
		ArgumentList arguments = function.GetArguments();
		bool valueOnly = FunctionCallToken.IsValueTypeMatch(context, flags);
		for (int i = 0; i < operands.Length; i++)
		{
			// Skips slots already filled by the special cases, and omitted operands, which stay
			// null.
			if (array[i] != null || operands[i] == null)
			{
				continue;
			}
			EvalFlags argumentFlags = arguments.GetFlags(i);
			// Array arguments stay literal tokens, except OFFSET and INDIRECT calls, which are
			// converted like the rest.
			if (argumentFlags == EvalFlags.Array && !IsVolatileReference(operands[i]))
			{
				array[i] = new ConstantResult(operands[i]);
				continue;
			}
			// A value-type context converts every remaining operand with Array flags.
			array[i] = operands[i].ToExpression(context, valueOnly ? EvalFlags.Array : argumentFlags);
		}
		return array;
	}

	public override TokenKind ValueKind()
	{
		return TokenKind.Function;
	}

	protected override Token BuildOperand(int row, int column, ChildToken child)
	{
		Token[] array = new Token[Items.Length];
		for (int i = 0; i < array.Length; i++)
		{
			// Each operand token is built for this row and column.
			array[i] = CellFactory.CreateToken(Items[i], Context, isRootLevel ? EvalFlags.Array : sourceTokens.GetFlags(i), row, column);
		}
		FunctionCallToken obj = new FunctionCallToken(sourceSheet);
		obj.SetOperands(array);
		obj.SetChildToken(child);
		return obj;
	}

	protected override Token BuildFunction(Token[] operands, ChildToken child)
	{
		FunctionCallToken obj = new FunctionCallToken(sourceSheet);
		// Without operands, the same cached array is passed on each call.
		if (operands == null)
		{
			if (cachedOperands == null)
			{
				cachedOperands = new Token[Items.Length];
			}
			operands = cachedOperands;
		}
		obj.SetOperands(operands);
		obj.SetChildToken(child);
		return obj;
	}

	public override Expression ReplaceReference(int index)
	{
		// A single-row expression is returned unchanged; otherwise each non-null item is replaced
		// in a new copy.
		if (RowCount != 1)
		{
			Expression[] array = new Expression[Items.Length];
			for (int i = 0; i < array.Length; i++)
			{
				if (Items[i] != null)
				{
					array[i] = Items[i].ReplaceReference(index);
				}
			}
			return new FormulaTokenList(sourceSheet, Context, array, isSharedSubtree) { isRootLevel = this.isRootLevel };
		}
		return this;
	}

	public override Expression ShiftReferences(int index)
	{
		// A single-column expression is returned unchanged; otherwise each non-null item is
		// shifted in a new copy.
		if (ColumnCount != 1)
		{
			Expression[] array = new Expression[Items.Length];
			for (int i = 0; i < array.Length; i++)
			{
				if (Items[i] != null)
				{
					array[i] = Items[i].ShiftReferences(index);
				}
			}
			return new FormulaTokenList(sourceSheet, Context, array, isSharedSubtree) { isRootLevel = this.isRootLevel };
		}
		return this;
	}

	private static bool IsVolatileReference(Token token)
	{
		if (token.GetKind() == TokenKind.Function)
		{
			OpCode code = ((FunctionCallToken)token).Owner().GetOpCode();
			if (code == OpCode.Offset || code == OpCode.Indirect)
			{
				return true;
			}
			return false;
		}
		return false;
	}

	private static Expression EvaluateIndexArgument(Token token, ParseContext context, bool horizontal)
	{
		if (token != null)
		{
			Expression result = token.ToExpression(context, EvalFlags.Value);
			if (result.IsError())
			{
				return result;
			}
			// Example: an HLookup index that is 1 row by 3 columns yields its first value, while
			// for VLookup it is kept whole. A 3-by-1 index is kept whole for HLookup and reduced
			// to its first value for VLookup. Any index with more than one row and more than one
			// column gives a value error.
			if (result.GetColumnCount() > 1)
			{
				if (result.GetRowCount() > 1)
				{
					return new ConstantResult((Token)EmptyValue.ValueError);
				}
				if (horizontal)
				{
					return new ConstantResult(result.GetValue(0, 0));
				}
				return result;
			}
			if (horizontal)
			{
				return result;
			}
			if (result.GetRowCount() > 1)
			{
				return new ConstantResult(result.GetValue(0, 0));
			}
			return result;
		}
		// An omitted index becomes a missing-value constant.
		return new ConstantResult((Token)EmptyValue.MissingValue);
	}

	private static Expression EvaluateReferenceArgument(Token token, ParseContext context, bool firstColumn)
	{
		if (token != null)
		{
			Expression expression = token.ToExpression(context, EvalFlags.Reference);
			// Row shifts the reference and Column replaces it; an absent reference gives a value
			// error.
			if (firstColumn)
			{
				return expression.ShiftReferences(0);
			}
			return expression.ReplaceReference(0);
		}
		return new ConstantResult((Token)EmptyValue.ValueError);
	}
}
