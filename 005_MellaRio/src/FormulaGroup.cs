internal partial class FormulaGroup : ExpressionBase
{
	/// <summary>
	/// Used by Slice and Trim with evaluators that are already bound; missingArgument stays false
	/// unless the caller's object initializer sets it.
	/// </summary>
	private FormulaGroup(DefinedName definition, ParseContext context, ArgumentEvaluator[] evaluators, bool bound)
		: base(context, evaluators)
	{
		owner = definition;
		valueSource = definition.GetValueSource();
		isBound = bound;
	}

	public FormulaGroup(FunctionExpression function, ParseContext context, BindingScope scope)
		: base(context, BindArguments(function, context, scope))
	{
		owner = function.Owner();
		valueSource = owner.GetValueSource();
		missingArgument = FunctionExpression.IsMissingArgument(context, scope);
		isBound = true;
	}

	/// <summary>
	/// Binds in two passes. The first pass fills fixed slots by token kind: slot 0 for Row and
	/// Column, slot 2 for HLookup and VLookup. The second pass binds every other non-null argument.
	/// </summary>
	private static ArgumentEvaluator[] BindArguments(FunctionExpression function, ParseContext context, BindingScope scope)
	{
		DefinedName definition = function.Owner();
		Cell[] arguments = function.Arguments();
		ArgumentEvaluator[] evaluators = new ArgumentEvaluator[arguments.Length];
		TokenKind2 kind = definition.GetTokenKind();
		switch (kind)
		{
		case TokenKind2.Row:
		{
			evaluators[0] = BindReferenceArgument(arguments[0], context, true);
			break;
		}
		case TokenKind2.Column:
		{
			evaluators[0] = BindReferenceArgument(arguments[0], context, false);
			break;
		}
		case TokenKind2.HLookup:
		{
			evaluators[2] = BindScalarArgument(arguments[2], context, true);
			break;
		}
		case TokenKind2.VLookup:
		{
			evaluators[2] = BindScalarArgument(arguments[2], context, false);
			break;
		}
		}
		CellValueSource source = definition.GetValueSource();
		bool missing = FunctionExpression.IsMissingArgument(context, scope);
		for (int i = 0; i < arguments.Length; i++)
		{
			// Slots bound by the switch are skipped, and null arguments leave their slot null.
			if (evaluators[i] != null || arguments[i] == null)
			{
				continue;
			}
			BindingScope argumentScope = source.GetScope(i);
			// An Array-scope parameter gets its argument as a constant, unless that argument is an
			// OFFSET or INDIRECT call, which still produces a reference.
			if (argumentScope == BindingScope.Array && !IsReferenceFunction(arguments[i]))
			{
				evaluators[i] = new ConstantExpression(arguments[i]);
				continue;
			}
			// When an argument is missing, every remaining argument is bound with Array scope
			// instead of the scope for its position.
			evaluators[i] = arguments[i].CreateEvaluator(context, missing ? BindingScope.Array : argumentScope);
		}
		return evaluators;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override ExpressionKind Kind()
	{
		return ExpressionKind.Function;
	}

	protected override Cell BuildToken(int row, int column, OperandToken token)
	{
		// Each operand is turned into a cell at the given row and column, using the same scope
		// rule as BindArguments.
		Cell[] arguments = new Cell[operands.Length];
		for (int i = 0; i < arguments.Length; i++)
		{
			arguments[i] = ArrayFactory.BuildCell(operands[i], context, missingArgument ? BindingScope.Array : valueSource.GetScope(i), row, column);
		}
		FunctionExpression function = new FunctionExpression(owner);
		function.SetArguments(arguments);
		function.SetToken(token);
		return function;
	}

	protected override Cell BuildFormula(Cell[] arguments, OperandToken token)
	{
		FunctionExpression function = new FunctionExpression(owner);
		// With null arguments, one lazily created array of operands.Length null cells is reused
		// across calls, so every such function shares it.
		if (arguments == null)
		{
			if (cachedArguments == null)
			{
				cachedArguments = new Cell[operands.Length];
			}
			arguments = cachedArguments;
		}
		function.SetArguments(arguments);
		function.SetToken(token);
		return function;
	}

	public override ArgumentEvaluator Slice(int index)
	{
		// With a single row, the group is returned as is. Otherwise every operand is narrowed to
		// row index, and null operands stay null.
		if (rows == 1)
		{
			return this;
		}
		ArgumentEvaluator[] array = new ArgumentEvaluator[operands.Length];
		for (int i = 0; i < array.Length; i++)
		{
			if (operands[i] != null)
			{
				array[i] = operands[i].GetRow(index);
			}
		}
		return new FormulaGroup(owner, context, array, isBound) { missingArgument = this.missingArgument };
	}

	public override ArgumentEvaluator Trim(int index)
	{
		// This is the column counterpart of Slice and returns the group itself when it has only
		// one column.
		if (columns == 1)
		{
			return this;
		}
		ArgumentEvaluator[] array = new ArgumentEvaluator[operands.Length];
		for (int i = 0; i < array.Length; i++)
		{
			if (operands[i] != null)
			{
				array[i] = operands[i].GetColumn(index);
			}
		}
		return new FormulaGroup(owner, context, array, isBound) { missingArgument = this.missingArgument };
	}

	private static bool IsReferenceFunction(Cell argument)
	{
		// Returns true only for function expressions whose kind is Offset or Indirect.
		if (argument.GetExpressionKind() == ExpressionKind.Function)
		{
			TokenKind2 kind = ((FunctionExpression)argument).Owner().GetTokenKind();
			if (kind != TokenKind2.Offset)
			{
				if (kind != TokenKind2.Indirect)
				{
					return false;
				}
				return true;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Collapses a multi-cell argument along the lookup direction. For a horizontal lookup, a 1×3
	/// result becomes a constant holding its first cell, while a 3×1 result is kept. A vertical
	/// lookup does the reverse. A 2×2 result becomes #VALUE, and a null argument becomes #REF.
	/// </summary>
	private static ArgumentEvaluator BindScalarArgument(Cell argument, ParseContext context, bool horizontal)
	{
		if (argument == null)
		{
			return new ConstantExpression(ErrorToken.ReferenceError);
		}
		ArgumentEvaluator result = argument.CreateEvaluator(context, BindingScope.Value);
		if (result.IsSingleValue())
		{
			return result;
		}
		if (result.ColumnCount() > 1)
		{
			if (result.RowCount() > 1)
			{
				return new ConstantExpression(ErrorToken.ValueError);
			}
			if (horizontal)
			{
				return new ConstantExpression(result.GetCell(0, 0));
			}
			return result;
		}
		if (horizontal)
		{
			return result;
		}
		if (result.RowCount() > 1)
		{
			return new ConstantExpression(result.GetCell(0, 0));
		}
		return result;
	}

	/// <summary>
	/// For ROW the reference is narrowed to its first column, and for COLUMN to its first row. A
	/// null argument gives a #VALUE constant.
	/// </summary>
	private static ArgumentEvaluator BindReferenceArgument(Cell argument, ParseContext context, bool forRow)
	{
		if (argument != null)
		{
			if (forRow)
			{
				return argument.CreateEvaluator(context, BindingScope.Reference).GetColumn(0);
			}
			return argument.CreateEvaluator(context, BindingScope.Reference).GetRow(0);
		}
		return new ConstantExpression(ErrorToken.ValueError);
	}
}
