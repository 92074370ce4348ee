/*
 * Builds and evaluates grouped function calls over cell ranges. On construction, each argument of
 * the call is bound to a Binding, with a reference kind chosen per argument. Row/Column and
 * lookup-index arguments get special handling. Evaluation then rebuilds a FunctionCall for one
 * cell by fetching each binding at that row and column. Rebind and Resolve narrow every binding to
 * one row or column and return a new group that shares the callee and the array flag.
 */
#pragma warning disable

internal partial class FormulaGroup : FormulaGroupBase
{
	/// <summary>
	/// The bindings are computed statically, before any field is set, because the base constructor
	/// needs them.
	/// </summary>
	public FormulaGroup(FunctionCall call, EvalContext3 context, ReferenceKind kind) : base(context, FormulaGroup.BindArguments(call, context, kind))
	{
		this.callee = call.Callee();
		this.argumentKinds = this.callee.GetArgumentKinds();
		this.evaluateAsArray = FunctionCall.IsTrue(context, kind);
		this.fromCall = true;
	}

	private FormulaGroup(ByteConverter2 callee, EvalContext3 context, Binding[] argumentBindings, bool fromCall) : base(context, argumentBindings)
	{
		this.callee = callee;
		this.argumentKinds = callee.GetArgumentKinds();
		this.fromCall = fromCall;
	}

	private static Binding[] BindArguments(FunctionCall call, EvalContext3 context, ReferenceKind kind)
	{
		ByteConverter2 function = call.Callee();
		Cell[] arguments = call.Arguments();
		Binding[] result = new Binding[arguments.Length];
		switch (function.GetTokenType())
		{
			case TokenType.Row:
				result[0] = FormulaGroup.BindRowOrColumn(arguments[0], context, true);
				break;
			case TokenType.Column:
				result[0] = FormulaGroup.BindRowOrColumn(arguments[0], context, false);
				break;
			case TokenType.HLookup:
				result[2] = FormulaGroup.BindLookupIndex(arguments[2], context, true);
				break;
			case TokenType.VLookup:
				result[2] = FormulaGroup.BindLookupIndex(arguments[2], context, false);
				break;
		}

		BlockBase kinds = function.GetArgumentKinds();
		bool asArray = FunctionCall.IsTrue(context, kind);
		for (int i = 0; i < arguments.Length; i++)
		{
			// Slots filled by the special cases above are kept, and null arguments leave a null
			// binding.
			if (result[i] != null || arguments[i] == null)
			{
				continue;
			}
			ReferenceKind argumentKind = kinds.GetKind(i);
			// Array-kind arguments are wrapped unevaluated unless they call Offset or Indirect,
			// which are bound so their reference can be resolved.
			if (argumentKind == ReferenceKind.Array && !FormulaGroup.IsReferenceFunction(arguments[i]))
			{
				result[i] = new CellResult(arguments[i]);
			}
			else
			{
				// When the whole call evaluates as an array, every remaining argument is bound as
				// Array, whatever kind the function declares.
				result[i] = arguments[i].Bind(context, asArray ? ReferenceKind.Array : argumentKind);
			}
		}
		return result;
	}

	public override ValueKind Kind
	{
		get
		{
			return ValueKind.Function;
		}
	}

	protected override Cell CreateFiltered(int row, int column, EvalContext2 context)
	{
		Cell[] array = new Cell[this.bindings.Length];
		for (int num = 0; num < array.Length; num++)
		{
			// Each argument is fetched at the target row and column with the same kind rule used
			// when binding.
			array[num] = CellValueConverter.FetchRange(this.bindings[num], this.evalContext, this.evaluateAsArray ? ReferenceKind.Array : this.argumentKinds.GetKind(num), row, column);
		}
		FunctionCall call = new FunctionCall(this.callee);
		call.SetArguments(array);
		((BaseRecord)call).SetContext(context);
		return call;
	}

	protected override Cell CreateFromNodes(Cell[] nodes, EvalContext2 context)
	{
		FunctionCall call = new FunctionCall(this.callee);
		if (nodes == null)
		{
			// With no nodes given, one null-filled array of binding length is created once and
			// reused for every later call.
			if (this.cachedArguments == null)
			{
				this.cachedArguments = new Cell[this.bindings.Length];
			}
			nodes = this.cachedArguments;
		}
		call.SetArguments(nodes);
		((BaseRecord)call).SetContext(context);
		return call;
	}

	public override Binding Rebind(int row)
	{
		// A single-row group needs no narrowing, so it is returned unchanged.
		if (this.rowCount == 1)
		{
			return this;
		}
		Binding[] array = new Binding[this.bindings.Length];
		for (int i = 0; i < array.Length; i++)
		{
			// Null bindings stay null in the narrowed group.
			if (this.bindings[i] != null)
			{
				array[i] = this.bindings[i].SelectRow(row);
			}
		}
		return new FormulaGroup(this.callee, this.evalContext, array, this.fromCall) { evaluateAsArray = this.evaluateAsArray };
	}

	public override Binding Resolve(int column)
	{
		if (this.columnCount == 1)
		{
			return this;
		}
		Binding[] array = new Binding[this.bindings.Length];
		for (int i = 0; i < array.Length; i++)
		{
			if (this.bindings[i] != null)
			{
				array[i] = this.bindings[i].SelectColumn(column);
			}
		}
		return new FormulaGroup(this.callee, this.evalContext, array, this.fromCall) { evaluateAsArray = this.evaluateAsArray };
	}

	private static bool IsReferenceFunction(Cell node)
	{
		if (node.GetValueKind() != ValueKind.Function)
		{
			return false;
		}
		TokenType type = ((FunctionCall)node).Callee().GetTokenType();
		return type == TokenType.Offset || type == TokenType.Indirect;
	}

	private static Binding BindLookupIndex(Cell node, EvalContext3 context, bool horizontal)
	{
		if (node == null)
		{
			return new CellResult((Cell)CommonErrors.NullError);
		}
		Binding binding = node.Bind(context, ReferenceKind.Value);
		if (binding.IsError())
		{
			return binding;
		}
		// A one-row index passes through for HLookup, and its first cell is used for VLookup. For
		// example, a 1x3 index with horizontal false yields its first cell. A multi-row,
		// multi-column index yields a Value error.
		if (binding.GetRowCount() <= 1)
		{
			if (horizontal || binding.GetColumnCount() <= 1)
			{
				return binding;
			}
			return new CellResult(binding.GetCell(0, 0));
		}
		if (binding.GetColumnCount() <= 1)
		{
			if (!horizontal)
			{
				return binding;
			}
			return new CellResult(binding.GetCell(0, 0));
		}
		return new CellResult((Cell)CommonErrors.ValueError);
	}

	private static Binding BindRowOrColumn(Cell node, EvalContext3 context, bool firstColumn)
	{
		if (node == null)
		{
			return new CellResult((Cell)CommonErrors.ValueError);
		}
		// The Row token takes column 0 of the bound reference, and the Column token takes row 0.
		if (firstColumn)
		{
			return node.Bind(context, ReferenceKind.Reference).SelectColumn(0);
		}
		return node.Bind(context, ReferenceKind.Reference).SelectRow(0);
	}
}
