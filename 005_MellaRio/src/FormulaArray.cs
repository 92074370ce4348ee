/*
 * Turns a parsed function call into an array-aware evaluator. The public constructor evaluates
 * each argument up front, with special handling for row, column and lookup-index arguments, and
 * keeps the results as operands. Resolve and ResolveRelative produce narrower copies by resolving
 * each non-null operand. The BuildFormula methods turn operands back into a FunctionCall cell
 * bound to a formula node.
 */
using System;

internal partial class FormulaArray : ExpressionBase
{
	public override CellKind Kind
	{
		get
		{
			return CellKind.Function;
		}
	}

	public FormulaArray(FunctionCall A_0, FormulaContext A_1, ColumnType A_2) : base(A_1, FormulaArray.EvaluateArguments(A_0, A_1, A_2))
	{
		this.function = A_0.Function;
		this.argumentTypes = this.function.GetArgumentTypes();
		// Uses the same test as EvaluateArguments, so BuildFormula wraps operands as references
		// exactly when the arguments were evaluated as references.
		this.forceReference = FunctionCall.IsNullOrError(A_1, A_2);
		this.isArray = true;
	}

	private FormulaArray(FormulaData A_0, FormulaContext A_1, Evaluator[] A_2, bool A_3) : base(A_1, A_2)
	{
		this.function = A_0;
		this.argumentTypes = A_0.GetArgumentTypes();
		this.isArray = A_3;
	}

	private static Evaluator[] EvaluateArguments(FunctionCall A_0, FormulaContext A_1, ColumnType A_2)
	{
		FormulaData data = A_0.Function;
		Cell[] array = A_0.Arguments;
		Evaluator[] array2 = new Evaluator[array.Length];
		// Row and Column fill slot 0, and the lookups fill slot 2, before the loop runs, so the
		// loop skips those slots.
		switch (data.GetOpcode())
		{
		case Opcode.Row:
			array2[0] = FormulaArray.EvaluateRowOrColumn(array[0], A_1, true);
			break;
		case Opcode.Column:
			array2[0] = FormulaArray.EvaluateRowOrColumn(array[0], A_1, false);
			break;
		case Opcode.HLookup:
			array2[2] = FormulaArray.EvaluateLookupIndex(array[2], A_1, true);
			break;
		case Opcode.VLookup:
			array2[2] = FormulaArray.EvaluateLookupIndex(array[2], A_1, false);
			break;
		}
		ArgumentList argumentList = data.GetArgumentTypes();
		bool flag = FunctionCall.IsNullOrError(A_1, A_2);
		for (int value = 0; value < array.Length; value++)
		{
			// Skips slots already filled above and arguments that are null; a null argument leaves
			// its operand null.
			if (array2[value] != null || array[value] == null)
			{
				continue;
			}
			ColumnType type = argumentList.GetArgumentType(value);
			// A reference-typed argument is wrapped unevaluated unless it is an OFFSET or INDIRECT
			// call, which must run to yield its reference.
			if (type == ColumnType.Reference && !FormulaArray.IsReferenceFunction(array[value]))
			{
				array2[value] = new EvaluationResult(array[value]);
				continue;
			}
			array2[value] = array[value].Evaluate(A_1, flag ? ColumnType.Reference : type);
		}
		return array2;
	}

	protected override Cell BuildFormula(int A_0, int A_1, FormulaNode A_2)
	{
		Cell[] array = new Cell[this.operands.Length];
		for (int value = 0; value < array.Length; value++)
		{
			// Each operand is wrapped with its declared argument type, or as a reference when
			// forceReference is set.
			array[value] = ArrayComparer.Wrap(this.operands[value], this.formulaContext, this.forceReference ? ColumnType.Reference : this.argumentTypes.GetArgumentType(value), A_0, A_1);
		}
		FunctionCall functionCall = new FunctionCall(this.function);
		functionCall.SetArguments(array);
		functionCall.SetNode(A_2);
		return functionCall;
	}

	protected override Cell BuildFormulaFromTokens(Cell[] A_0, FormulaNode A_1)
	{
		FunctionCall functionCall = new FunctionCall(this.function);
		if (A_0 == null)
		{
			// A null token list reuses one cached array of empty slots, sized to the operands and
			// shared by later calls.
			if (this.emptyArguments == null)
			{
				this.emptyArguments = new Cell[this.operands.Length];
			}
			A_0 = this.emptyArguments;
		}
		functionCall.SetArguments(A_0);
		functionCall.SetNode(A_1);
		return functionCall;
	}

	public override Evaluator Resolve(int A_0)
	{
		// A single row needs no slicing, so the same instance is returned rather than a copy.
		if (this.rowCount == 1)
		{
			return this;
		}
		Evaluator[] array = new Evaluator[this.operands.Length];
		for (int value = 0; value < array.Length; value++)
		{
			if (this.operands[value] != null)
			{
				array[value] = this.operands[value].Resolve(A_0);
			}
		}
		// Copies forceReference by hand, since the private constructor does not compute it.
		FormulaArray slice = new FormulaArray(this.function, this.formulaContext, array, this.isArray);
		slice.forceReference = this.forceReference;
		return slice;
	}

	public override Evaluator ResolveRelative(int A_0)
	{
		if (this.columnCount == 1)
		{
			return this;
		}
		Evaluator[] array = new Evaluator[this.operands.Length];
		for (int value = 0; value < array.Length; value++)
		{
			if (this.operands[value] != null)
			{
				array[value] = this.operands[value].ResolveRelative(A_0);
			}
		}
		FormulaArray slice = new FormulaArray(this.function, this.formulaContext, array, this.isArray);
		slice.forceReference = this.forceReference;
		return slice;
	}

	private static bool IsReferenceFunction(Cell A_0)
	{
		if (A_0.Kind != CellKind.Function)
		{
			return false;
		}
		Opcode value = ((FunctionCall)A_0).Function.GetOpcode();
		return value == Opcode.Offset || value == Opcode.Indirect;
	}

	private static Evaluator EvaluateLookupIndex(Cell A_0, FormulaContext A_1, bool A_2)
	{
		if (A_0 == null)
		{
			return new EvaluationResult((Cell)CellDefaults.RefError);
		}
		Evaluator evaluator = A_0.Evaluate(A_1, ColumnType.Value);
		if (evaluator.IsError())
		{
			return evaluator;
		}
		// Traced cases: with several rows and columns the index becomes Empty2. For HLookup, a
		// one-row, three-column index keeps only its value at (0, 0), while VLookup keeps all of
		// it. With a single column, HLookup keeps the index unchanged; VLookup keeps a three-row
		// index's value at (0, 0) and keeps a single cell unchanged.
		if (evaluator.GetColumnCount() > 1)
		{
			if (evaluator.GetRowCount() > 1)
			{
				return new EvaluationResult((Cell)CellDefaults.Empty2);
			}
			if (!A_2)
			{
				return evaluator;
			}
			return new EvaluationResult(evaluator.GetValue(0, 0));
		}
		if (A_2)
		{
			return evaluator;
		}
		if (evaluator.GetRowCount() <= 1)
		{
			return evaluator;
		}
		return new EvaluationResult(evaluator.GetValue(0, 0));
	}

	private static Evaluator EvaluateRowOrColumn(Cell A_0, FormulaContext A_1, bool A_2)
	{
		if (A_0 == null)
		{
			// A missing row or column argument yields Empty2, where a missing lookup index yields
			// a reference error.
			return new EvaluationResult((Cell)CellDefaults.Empty2);
		}
		if (A_2)
		{
			return A_0.Evaluate(A_1, ColumnType.Array).ResolveRelative(0);
		}
		return A_0.Evaluate(A_1, ColumnType.Array).Resolve(0);
	}
}
