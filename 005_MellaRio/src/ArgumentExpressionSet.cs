/*
 * Evaluates a sheet function's arguments into bindings and rebuilds argument collections from
 * them. ROW, COLUMN, HLOOKUP and VLOOKUP get special handling for one argument. The public
 * constructor binds every argument through BindArguments before the base class receives them. Bind
 * and BindReadOnly slice each argument at an index into a new set with the same owner, context and
 * reference mode. CreateExpressionRange and CreateExpressionFromArray wrap expressions in a new
 * RecordCollection for the same owner.
 */
using System;

internal class ArgumentExpressionSet : ExpressionBase
{
	private SheetContext owner;
	/// <summary>
	/// When true, every argument uses ArgumentIndex.Reference instead of its position's own
	/// argument index. Bind and BindReadOnly copy it onto each new set.
	/// </summary>
	private bool bindAsReference;
	private Dimensions dimensions;
	private bool enabled;
	/// <summary>
	/// Created on first use with one null slot per argument, then reused each time
	/// CreateExpressionFromArray receives null.
	/// </summary>
	private FormulaExpression[] emptyExpressions;

	public ArgumentExpressionSet(RecordCollection collection, EvalContext context, ArgumentIndex index) : base(context, BindArguments(collection, context, index))
	{
		this.owner = collection.Owner();
		this.dimensions = this.owner.GetDimensions();
		this.bindAsReference = RecordCollection.IsSatisfied(context, index);
		bool isEnabled = true;
		this.enabled = isEnabled;
	}

	private ArgumentExpressionSet(SheetContext owner, EvalContext context, Binding[] bindings, bool enabled) : base(context, bindings)
	{
		this.owner = owner;
		this.dimensions = owner.GetDimensions();
		this.enabled = enabled;
	}

	private static Binding[] BindArguments(RecordCollection collection, EvalContext context, ArgumentIndex index)
	{
		SheetContext sheetContext = collection.Owner();
		FormulaExpression[] items = collection.Items();
		Binding[] bindings = new Binding[items.Length];
		// Only these four codes pre-bind an argument: the first for ROW and COLUMN, the third for
		// the lookups. The loop below skips slots already filled here.
		switch (sheetContext.GetFunctionCode())
		{
			case FunctionCode.Row:
				bindings[0] = BindRowOrColumnArgument(items[0], context, true);
				break;
			case FunctionCode.Column:
				bindings[0] = BindRowOrColumnArgument(items[0], context, false);
				break;
			case FunctionCode.HLookup:
				bindings[2] = BindLookupIndex(items[2], context, true);
				break;
			case FunctionCode.VLookup:
				bindings[2] = BindLookupIndex(items[2], context, false);
				break;
		}
		Dimensions argumentDimensions = sheetContext.GetDimensions();
		bool asReference = RecordCollection.IsSatisfied(context, index);
		for (int position = 0; position < items.Length; position++)
		{
			if (bindings[position] != null || items[position] == null)
			{
				continue;
			}
			ArgumentIndex argumentIndex = argumentDimensions.GetArgumentIndex(position);
			// An argument in a reference slot that is not an INDIRECT or OFFSET call is not
			// evaluated; it becomes an error result wrapping that argument.
			if (argumentIndex == ArgumentIndex.Reference && !IsReferenceFunction(items[position]))
			{
				bindings[position] = new ErrorResult(items[position]);
			}
			else
			{
				bindings[position] = items[position].Evaluate(context, asReference ? ArgumentIndex.Reference : argumentIndex);
			}
		}
		return bindings;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override ValueKind Kind() => ValueKind.FunctionCall;

	protected override FormulaExpression CreateExpressionRange(int row, int column, FormulaNode node)
	{
		FormulaExpression[] expressions = new FormulaExpression[this.arguments.Length];
		for (int position = 0; position < expressions.Length; position++)
		{
			expressions[position] = ArrayHelper.ToExpression(this.arguments[position], this.context, this.bindAsReference ? ArgumentIndex.Reference : this.dimensions.GetArgumentIndex(position), row, column);
		}
		RecordCollection collection = new RecordCollection(this.owner);
		collection.SetItems(expressions);
		collection.SetFormulaNode(node);
		return collection;
	}

	protected override FormulaExpression CreateExpressionFromArray(FormulaExpression[] expressions, FormulaNode node)
	{
		if (expressions == null)
		{
			if (this.emptyExpressions == null)
			{
				this.emptyExpressions = new FormulaExpression[this.arguments.Length];
			}
			expressions = this.emptyExpressions;
		}
		RecordCollection collection = new RecordCollection(this.owner);
		collection.SetItems(expressions);
		collection.SetFormulaNode(node);
		return collection;
	}

	public override Binding Bind(int index)
	{
		// A set with exactly one row is returned unchanged. Otherwise each non-null argument is
		// rebound at the index, and null slots stay null.
		if (this.rowCount != 1)
		{
			Binding[] bindings = new Binding[this.arguments.Length];
			for (int position = 0; position < bindings.Length; position++)
			{
				if (this.arguments[position] != null)
				{
					bindings[position] = this.arguments[position].BindAt(index);
				}
			}
			// The private constructor does not set bindAsReference, so this initializer carries it
			// over.
			return new ArgumentExpressionSet(this.owner, this.context, bindings, this.enabled) { bindAsReference = this.bindAsReference };
		}
		return this;
	}

	public override Binding BindReadOnly(int index)
	{
		// Same as Bind, but keyed on column count and using BindReadOnlyAt.
		if (this.columnCount != 1)
		{
			Binding[] bindings = new Binding[this.arguments.Length];
			for (int position = 0; position < bindings.Length; position++)
			{
				if (this.arguments[position] != null)
				{
					bindings[position] = this.arguments[position].BindReadOnlyAt(index);
				}
			}
			return new ArgumentExpressionSet(this.owner, this.context, bindings, this.enabled) { bindAsReference = this.bindAsReference };
		}
		return this;
	}

	private static bool IsReferenceFunction(FormulaExpression expression)
	{
		if (expression.Kind() == ValueKind.FunctionCall)
		{
			FunctionCode functionCode = ((RecordCollection) expression).Owner().GetFunctionCode();
			if (functionCode != FunctionCode.Indirect)
			{
				return (functionCode == FunctionCode.Offset);
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Checks the shape of a lookup's index argument evaluated as an array: horizontal accepts a
	/// single row, vertical a single column, and a single cell passes either way. For example, a
	/// vertical lookup given a 1x3 array gets an error wrapping item (0,0), and a 3x2 array gets
	/// ErrorValue in either direction. A missing argument gives MissingValue.
	/// </summary>
	private static Binding BindLookupIndex(FormulaExpression expression, EvalContext context, bool horizontal)
	{
		if (expression != null)
		{
			Binding binding = expression.Evaluate(context, ArgumentIndex.Array);
			if (binding.IsError())
			{
				return binding;
			}
			if (binding.RowCount() <= 1)
			{
				if (horizontal)
				{
					return binding;
				}
				if (binding.ColumnCount() <= 1)
				{
					return binding;
				}
				return new ErrorResult(binding.GetItem(0, 0));
			}
			if (binding.ColumnCount() > 1)
			{
				return new ErrorResult((FormulaExpression) EmptyValue.ErrorValue);
			}
			if (!horizontal)
			{
				return binding;
			}
			return new ErrorResult(binding.GetItem(0, 0));
		}
		return new ErrorResult((FormulaExpression) EmptyValue.MissingValue);
	}

	/// <summary>
	/// ROW reads element 0 through BindReadOnlyAt and COLUMN through BindAt; a missing argument
	/// gives an ErrorValue error.
	/// </summary>
	private static Binding BindRowOrColumnArgument(FormulaExpression expression, EvalContext context, bool isRow)
	{
		if (expression == null)
		{
			return new ErrorResult((FormulaExpression) EmptyValue.ErrorValue);
		}
		if (isRow)
		{
			return expression.Evaluate(context, ArgumentIndex.Value).BindReadOnlyAt(0);
		}
		return expression.Evaluate(context, ArgumentIndex.Value).BindAt(0);
	}
}
