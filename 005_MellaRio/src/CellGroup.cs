/*
 * Binds the arguments of a parenthesized function call to a cell context and rebuilds them as
 * expressions for single cells. The public constructor binds each argument once through
 * BindArguments. The descriptor for each position comes from the function's converter, and
 * row/column and lookup-index arguments are handled separately. When the group spans several rows
 * or columns, Rebase and Project narrow every bound argument to one row or column. BuildBlock then
 * turns each argument back into an expression for a given cell, in a new ParenthesizedList over
 * the same source function.
 */
using System;

internal class CellGroup : Expression2
{
	private readonly FunctionCache sourceSheet;

	private readonly BaseConverter formats;

	/// <summary>
	/// When true, arguments are bound and converted with the Array descriptor instead of the
	/// converter's per-position descriptor.
	/// </summary>
	private readonly bool isUniform;

	private readonly bool useDefaults;

	/// <summary>
	/// Empty item array created on first need and shared by every Wrap call that receives null
	/// items.
	/// </summary>
	private Expression[] defaultItems;

	public CellGroup(ParenthesizedList list, CellContext2 context, ElementDescriptor descriptor)
		: base(context, BindArguments(list, context, descriptor))
	{
		sourceSheet = list.GetSource();
		formats = sourceSheet.Data();
		isUniform = ParenthesizedList.TestCondition(context, descriptor);
		useDefaults = true;
	}

	private CellGroup(FunctionCache source, CellContext2 cellContext, BindResult[] values, bool useDefaults)
		: base(cellContext, values)
	{
		sourceSheet = source;
		formats = source.Data();
		this.useDefaults = useDefaults;
	}

	/// <summary>
	/// Used by Rebase and Project to carry isUniform over to the narrowed group; the four-argument
	/// form leaves isUniform false.
	/// </summary>
	private CellGroup(FunctionCache source, CellContext2 cellContext, BindResult[] values, bool useDefaults, bool isUniform)
		: this(source, cellContext, values, useDefaults)
	{
		this.isUniform = isUniform;
	}

	private static BindResult[] BindArguments(ParenthesizedList list, CellContext2 context, ElementDescriptor descriptor)
	{
		FunctionCache function = list.GetSource();
		Expression[] items = list.GetItems();
		BindResult[] results = new BindResult[items.Length];
		// Row and Column pre-bind argument 0, and the lookups pre-bind argument 2; the loop below
		// skips these because they are already non-null.
		switch (function.Kind())
		{
		case ElementKind2.Row:
			results[0] = BindFirst(items[0], context, true);
			break;
		case ElementKind2.Column:
			results[0] = BindFirst(items[0], context, false);
			break;
		case ElementKind2.HLookup:
			results[2] = BindIndex(items[2], context, true);
			break;
		case ElementKind2.VLookup:
			results[2] = BindIndex(items[2], context, false);
			break;
		}
		BaseConverter converter = function.Data();
		bool uniform = ParenthesizedList.TestCondition(context, descriptor);
		for (int j = 0; j < items.Length; j++)
		{
			// Pre-bound positions and omitted (null) arguments are skipped, so omitted ones stay
			// null in the result.
			if (results[j] != null || items[j] == null)
			{
				continue;
			}
			ElementDescriptor argument = converter.GetDescriptor(j);
			// Array-typed arguments are kept unevaluated in a wrapper unless they are OFFSET or
			// INDIRECT calls, which are bound like other arguments.
			if (argument == ElementDescriptor.Array && !IsReferenceFunction(items[j]))
			{
				results[j] = new ExpressionWrapper(items[j]);
			}
			else
			{
				results[j] = items[j].Bind(context, uniform ? ElementDescriptor.Array : argument);
			}
		}
		return results;
	}

	public override ValueKind Kind()
	{
		return ValueKind.Function;
	}

	protected override Expression BuildBlock(int row, int column, OperationException error)
	{
		Expression[] array = new Expression[arguments.Length];
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = CellFactory.ToExpression(arguments[i], context, isUniform ? ElementDescriptor.Array : formats.GetDescriptor(i), row, column);
		}
		ParenthesizedList list = new ParenthesizedList(sourceSheet);
		list.SetItems(array);
		list.SetError(error);
		return list;
	}

	protected override Expression Wrap(Expression[] items, OperationException error)
	{
		ParenthesizedList list = new ParenthesizedList(sourceSheet);
		if (items == null)
		{
			if (defaultItems == null)
			{
				defaultItems = new Expression[arguments.Length];
			}
			items = defaultItems;
		}
		list.SetItems(items);
		list.SetError(error);
		return list;
	}

	public override BindResult Rebase(int index)
	{
		// A single-row group is returned unchanged; otherwise each non-null argument is narrowed
		// to row index, and null arguments stay null.
		if (rowCount != 1)
		{
			BindResult[] array = new BindResult[arguments.Length];
			for (int i = 0; i < array.Length; i++)
			{
				if (arguments[i] != null)
				{
					array[i] = arguments[i].SelectRow(index);
				}
			}
			return new CellGroup(sourceSheet, context, array, useDefaults, isUniform);
		}
		return this;
	}

	public override BindResult Project(int index)
	{
		// Column counterpart of Rebase: a single-column group is returned as is, otherwise each
		// argument keeps only column index.
		if (columnCount != 1)
		{
			BindResult[] array = new BindResult[arguments.Length];
			for (int i = 0; i < array.Length; i++)
			{
				if (arguments[i] != null)
				{
					array[i] = arguments[i].SelectColumn(index);
				}
			}
			return new CellGroup(sourceSheet, context, array, useDefaults, isUniform);
		}
		return this;
	}

	private static bool IsReferenceFunction(Expression expression)
	{
		if (expression.Descriptor() == ValueKind.Function)
		{
			ParenthesizedList list = (ParenthesizedList)expression;
			ElementKind2 kind = list.GetSource().Kind();
			if (kind == ElementKind2.Offset || kind == ElementKind2.Indirect)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// For a 3x1 index, HLookup (byRow) reduces it to its value at (0,0) while VLookup keeps it; a
	/// 1x3 index is the reverse. A 2x2 index gives NotAvailable, a missing one gives Spill, and an
	/// error result is returned unchanged.
	/// </summary>
	private static BindResult BindIndex(Expression expression, CellContext2 context, bool byRow)
	{
		if (expression == null)
		{
			return new ExpressionWrapper(FormulaErrorValue.Spill);
		}
		BindResult result = expression.Bind(context, ElementDescriptor.Value);
		if (result.IsError())
		{
			return result;
		}
		if (result.RowCount() > 1)
		{
			if (result.ColumnCount() > 1)
			{
				return new ExpressionWrapper(FormulaErrorValue.NotAvailable);
			}
			if (byRow)
			{
				return new ExpressionWrapper(result.GetValue(0, 0));
			}
			return result;
		}
		if (!byRow && result.ColumnCount() > 1)
		{
			return new ExpressionWrapper(result.GetValue(0, 0));
		}
		return result;
	}

	/// <summary>
	/// Binds as a Reference and keeps only column 0 when byColumn (the Row kind) or row 0
	/// otherwise; a missing argument yields NotAvailable.
	/// </summary>
	private static BindResult BindFirst(Expression expression, CellContext2 context, bool byColumn)
	{
		if (expression != null)
		{
			if (byColumn)
			{
				return expression.Bind(context, ElementDescriptor.Reference).SelectColumn(0);
			}
			return expression.Bind(context, ElementDescriptor.Reference).SelectRow(0);
		}
		return new ExpressionWrapper(FormulaErrorValue.NotAvailable);
	}
}
