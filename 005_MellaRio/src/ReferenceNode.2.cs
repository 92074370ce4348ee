/*
 * Represents a cell or rectangular range reference, held in an ExpressionBuilder, that can be
 * evaluated to one value, compiled into range operands, and written back as A1 or R1C1 text.
 * Evaluate narrows the range to one cell by fitting the caller's row and column into it, and when
 * a target evaluator is set it also stores the result there. Compile returns a ChainNode in mode
 * None; otherwise a single cell becomes a constant and a range becomes per-sheet operands cached
 * in the context by builder and address. Evaluation and compilation first normalise the address
 * through GetAddress, while AppendTo uses the raw address.
 */
using System;
using System.Linq;
using System.Text;

internal partial class ReferenceNode : FormulaNode
{
	public ExpressionBuilder Cursor
	{
		get
		{
			return this.cursor;
		}
	}
	/// <summary>
	/// True only when the normalised address names a book other than the context's; a null address
	/// (a local reference) gives false.
	/// </summary>
	internal bool IsColumnMismatch(EvalContext context)
	{
		CellAddress address = this.GetAddress(context);
		if (address != null)
		{
			return address.Book != context.BookIndex();
		}
		return false;
	}
	public ReferenceNode(ExpressionBuilder builder)
	{
		this.cursor = builder;
	}
	public override TokenKind Kind
	{
		get
		{
			return TokenKind.Reference;
		}
	}
	public override object Payload
	{
		get
		{
			return this.cursor;
		}
	}
	public override TokenKind6 Resolve(EvalContext context)
	{
		return TokenKind6.None;
	}
	public override byte MaxDepth
	{
		get
		{
			return 255;
		}
	}
	public override Evaluator Target
	{
		get
		{
			return this.target;
		}
	}
	/// <summary>
	/// Always accepts and reports success; passing null clears the target, so Evaluate falls back
	/// to the context's current row and column.
	/// </summary>
	public override bool TrySetTarget(Evaluator evaluator)
	{
		this.target = evaluator;
		return true;
	}
	public override Expression Evaluate(EvalContext context)
	{
		CellAddress address = this.GetAddress(context);
		// A multi-sheet address cannot yield one value, so this error is returned before any cell
		// is read.
		if (address != null && address.FirstSheet != address.LastSheet)
		{
			return ErrorValue.RefError;
		}
		if (this.target == null)
		{
			return this.EvaluateClamped(context, address, context.CurrentRow, (int)context.CurrentColumn, true);
		}
		// A clean target already holds the value, so it is returned without reading the referenced
		// cells.
		if (!this.target.IsDirty(context))
		{
			return this.target.GetValue(context);
		}
		// A sheetless reference whose target sits on another sheet is given an address for the
		// target's sheet, so the lookup reads that sheet instead of the current one.
		if (address == null && (object)this.target.Owner().Sheet() != (object)context.CurrentSheet)
		{
			int sheetIndex = this.target.Owner().Sheet().Index();
			address = context.AddressFor(sheetIndex, sheetIndex);
		}
		Expression result = this.EvaluateClamped(context, address, this.target.RowIndex(), this.target.ColumnIndex(), true);
		// The target is cleared while SetValue runs, so any call back into Evaluate on this node
		// takes the no-target branch instead of storing into the same target again; it is restored
		// afterwards.
		Evaluator saved = this.target;
		this.target = null;
		saved.SetValue(result, context, true);
		this.target = saved;
		return result;
	}
	public override Expression Shift(int rowOffset, int columnOffset, EvalContext context)
	{
		// Offsets are relative to the range's top-left corner and are not clamped, and evaluate is
		// false so formula cells are not recalculated; with FirstRow 4 and rowOffset 2, row 6 is
		// read.
		return this.EvaluateAt(context, this.GetAddress(context), rowOffset + this.cursor.FirstRow(), columnOffset + this.cursor.FirstColumn(), false);
	}
	/// <summary>
	/// A single cell is always used as is; a single row fixes the row and requires the column to
	/// lie in its span; a multi-row range requires the row inside it, then fixes a single column or
	/// checks the column span. For rows 2 to 5 in column 3, a call with row 4 and column 9 reads
	/// (4, 3), and row 7 gives a value error.
	/// </summary>
	private Expression EvaluateClamped(EvalContext context, CellAddress address, int row, int column, bool evaluate)
	{
		if (this.cursor.FirstRow() == this.cursor.LastRow())
		{
			if (this.cursor.FirstColumn() == this.cursor.LastColumn())
			{
				row = this.cursor.FirstRow();
				column = this.cursor.FirstColumn();
			}
			else
			{
				if (this.cursor.FirstColumn() > column || this.cursor.LastColumn() < column)
				{
					return ErrorValue.ValueError;
				}
				row = this.cursor.FirstRow();
			}
		}
		else
		{
			if (this.cursor.FirstRow() > row || this.cursor.LastRow() < row)
			{
				return ErrorValue.ValueError;
			}
			if (this.cursor.FirstColumn() == this.cursor.LastColumn())
			{
				column = this.cursor.FirstColumn();
			}
			else if (this.cursor.FirstColumn() > column || this.cursor.LastColumn() < column)
			{
				return ErrorValue.ValueError;
			}
		}
		return this.EvaluateAt(context, address, row, column, evaluate);
	}
	private Expression EvaluateAt(EvalContext context, CellAddress address, int row, int column, bool evaluate)
	{
		Evaluator cell;
		if (address == null)
		{
			cell = context.CurrentSheet.Cells().GetCell(row, column);
			if (!evaluate)
			{
				return ErrorFactory.ValueOf(cell, context);
			}
			return this.EvaluateCell(cell, context);
		}
		// External cells go through ErrorFactory.ValueOf directly, so the evaluate flag has no
		// effect for other books.
		if (address.Book != context.BookIndex())
		{
			return ErrorFactory.ValueOf(RangeHelper.GetExternalCell(context.Sheets(), (int)address.Book, (int)address.FirstSheet, row, column), context);
		}
		// A sheet index at or past the sheet count gives a reference error instead of a lookup.
		if (address.FirstSheet >= context.Sheets().Count)
		{
			return ErrorValue.RefError;
		}
		cell = context.Sheets().GetSheet((int)address.FirstSheet).Cells().GetCell(row, column);
		if (!evaluate)
		{
			return ErrorFactory.ValueOf(cell, context);
		}
		return this.EvaluateCell(cell, context);
	}
	private Expression EvaluateCell(Evaluator cell, EvalContext context)
	{
		// A missing cell yields null, not an error value.
		if (cell == null)
		{
			return null;
		}
		// Recalculation runs only when all three hold: the cell has a formula, automatic
		// calculation is on, and the cell is dirty.
		if (cell.HasFormula() && context.AutoCalculate && cell.IsDirty(context))
		{
			ErrorFactory.Recalculate(cell, context);
		}
		return cell.GetValue(context);
	}
	private CellAddress GetAddress(EvalContext context)
	{
		CellAddress address = this.cursor.Address();
		// When both sheet indices equal 65534 and the linked book is of AddIn kind, the address is
		// dropped, so the reference is treated as local to the current sheet.
		if (address != null && address.FirstSheet == 65534 && address.LastSheet == 65534 && context.Sheets().Links().GetBook((int)address.Book).Kind() == CellKind.AddIn)
		{
			address = null;
		}
		return address;
	}
	internal bool Contains(CellAddress address, EvalContext context)
	{
		// True for an address in this book whose first sheet index is at or past the sheet count;
		// Simplify and Compile turn this into a reference error.
		return address != null && address.Book == context.BookIndex() && address.FirstSheet >= context.Sheets().Count;
	}
	public override Expression Simplify(EvalContext context)
	{
		if (this.Contains(this.GetAddress(context), context))
		{
			return ErrorValue.RefError;
		}
		return this;
	}
	public override EvalResult Compile(EvalContext context, TokenKind6 mode)
	{
		CellAddress address = this.GetAddress(context);
		if (this.Contains(address, context))
		{
			return new EmptyResult((Expression)ErrorValue.RefError);
		}
		if (mode == TokenKind6.None)
		{
			ExpressionBuilder builder = this.cursor;
			// Reference comparison: only when GetAddress dropped the address is the builder
			// copied, so the shared cursor is never changed by SetAddress.
			if ((object)address != (object)this.cursor.Address())
			{
				builder = new ExpressionBuilder(this.cursor);
				builder.SetAddress(address);
			}
			return new ChainNode(builder);
		}
		// A single-value reference reads its top-left cell directly, and this result is not
		// cached.
		if (this.cursor.IsSingleValue())
		{
			Expression value;
			if (address == null || (object)address == (object)context.DefaultAddress)
			{
				value = ErrorFactory.ValueOf(context.CurrentSheet.Cells().GetCell(this.cursor.FirstRow(), this.cursor.FirstColumn()), context);
			}
			else if (address.Book != context.BookIndex())
			{
				value = ErrorFactory.ValueOf(RangeHelper.GetExternalCell(context.Sheets(), (int)address.Book, (int)address.FirstSheet, this.cursor.FirstRow(), this.cursor.FirstColumn()), context);
			}
			else
			{
				value = ErrorFactory.ValueOf(context.Sheets().GetSheet((int)address.FirstSheet).Cells().GetCell(this.cursor.FirstRow(), this.cursor.FirstColumn()), context);
			}
			return new EmptyResult(value, TokenKind.Reference);
		}
		// Substituting DefaultAddress keeps the cache key non-null and sends the reference down
		// the current-sheet branch below.
		if (address == null)
		{
			address = context.DefaultAddress;
		}
		EvalResult result = context.GetCached(this.cursor, address);
		if (result != null)
		{
			return result;
		}
		if ((object)address == (object)context.DefaultAddress)
		{
			result = this.CompileSheet(context, context.CurrentSheet.Cells());
			context.SetCached(this.cursor, address, result);
			return result;
		}
		if (address.Book != context.BookIndex())
		{
			result = new ShiftedNode(context, this.cursor);
			// Null is cached, not the ShiftedNode, so a later call with the same key misses the
			// cache and builds a new node.
			context.SetCached(this.cursor, address, (EvalResult)null);
			return result;
		}
		SheetTable sheets = context.Sheets();
		if (address.FirstSheet == address.LastSheet)
		{
			result = this.CompileSheet(context, sheets.GetSheet((int)address.FirstSheet).Cells());
		}
		else
		{
			// One operand per sheet from FirstSheet to LastSheet inclusive; sheets 1 to 3 give
			// three parts.
			EvalResult[] parts = new EvalResult[address.LastSheet - address.FirstSheet + 1];
			for (int i = 0; i < parts.Length; i++)
			{
				parts[i] = this.CompileSheet(context, sheets.GetSheet(address.FirstSheet + i).Cells());
			}
			result = new ArrayNode(parts, this.cursor.RefType(), this.cursor.TokenClass());
		}
		context.SetCached(this.cursor, address, result);
		return result;
	}
	private EvalResult CompileSheet(EvalContext context, RangeSpec range)
	{
		// Any RefType other than 1 gets an operand over the whole rectangle; RefType 1 reads only
		// FirstRow's row entry, limited to the column span.
		if (this.cursor.RefType() != 1)
		{
			return new RefWithOffset(context, range, this.cursor.FirstRow(), this.cursor.FirstColumn(), this.cursor.LastRow(), this.cursor.LastColumn());
		}
		CacheEntry entry = range.GetRow(this.cursor.FirstRow());
		if (entry == null)
		{
			// A missing row entry produces an empty array constant, not an error.
			return new ArrayConstant((Expression[])null, false, 0, this.cursor.TokenClass(), 0, 1, TokenKind.Reference);
		}
		return new RangeOperand(context, entry, this.cursor.FirstColumn(), this.cursor.LastColumn());
	}
	public override void AppendTo(StringBuilder builder, EvalContext context)
	{
		// The raw address is used, not GetAddress, so a sheet prefix is written even for
		// references that evaluation treats as local.
		CellAddress address = this.cursor.Address();
		if (address != null)
		{
			if (context == null)
			{
				FormulaWriter.WriteSheetName(address, builder);
			}
			else
			{
				FormulaWriter.WriteSheetName(context, address, builder);
			}
			builder.Append('!');
		}
		// Without a context the A1 form at the end is always used, since whole-row, whole-column
		// and R1C1 forms need MaxColumn, MaxRow and the current position.
		if (context != null)
		{
			// Columns from 0 to MaxColumn with matching absoluteness form a whole-row reference;
			// rows 0 to 2 with the first row absolute write "$1:3" in A1 style.
			if (this.cursor.FirstColumn() == 0 && this.cursor.IsFirstColumnAbsolute() == this.cursor.IsLastColumnAbsolute() && this.cursor.LastColumn() == context.MaxColumn())
			{
				if (context.UseA1Style)
				{
					if (this.cursor.IsFirstRowAbsolute())
					{
						builder.Append('$');
					}
					builder.Append(this.cursor.FirstRow() + 1);
					builder.Append(':');
					if (this.cursor.IsLastRowAbsolute())
					{
						builder.Append('$');
					}
					builder.Append(this.cursor.LastRow() + 1);
					return;
				}
				builder.Append('R');
				if (this.cursor.IsFirstRowAbsolute())
				{
					builder.Append(this.cursor.FirstRow() + 1);
				}
				else
				{
					builder.Append('[');
					// Relative rows are written as bracketed offsets from the current row; row 5
					// seen from row 3 writes "[2]".
					builder.Append(this.cursor.FirstRow() - context.CurrentRow);
					builder.Append(']');
				}
				builder.Append("");
				if (this.cursor.IsLastRowAbsolute())
				{
					builder.Append(this.cursor.LastRow() + 1);
				}
				else
				{
					builder.Append('[');
					builder.Append(this.cursor.LastRow() - context.CurrentRow);
					builder.Append(']');
				}
				return;
			}
			// Rows from 0 to MaxRow with matching absoluteness form a whole-column reference,
			// written with column names in A1 style.
			if (this.cursor.FirstRow() == 0 && this.cursor.IsFirstRowAbsolute() == this.cursor.IsLastRowAbsolute() && this.cursor.LastRow() == context.MaxRow())
			{
				if (context.UseA1Style)
				{
					if (this.cursor.IsFirstColumnAbsolute())
					{
						builder.Append('$');
					}
					builder.Append(ColumnName.FromIndex(this.cursor.FirstColumn()));
					builder.Append(':');
					if (this.cursor.IsLastColumnAbsolute())
					{
						builder.Append('$');
					}
					builder.Append(ColumnName.FromIndex(this.cursor.LastColumn()));
					return;
				}
				builder.Append('C');
				if (this.cursor.IsFirstColumnAbsolute())
				{
					builder.Append(this.cursor.FirstColumn() + 1);
				}
				else
				{
					builder.Append('[');
					builder.Append(this.cursor.FirstColumn() - context.CurrentColumn);
					builder.Append(']');
				}
				builder.Append("");
				if (this.cursor.IsLastColumnAbsolute())
				{
					builder.Append(this.cursor.LastColumn() + 1);
				}
				else
				{
					builder.Append('[');
					builder.Append(this.cursor.LastColumn() - context.CurrentColumn);
					builder.Append(']');
				}
				return;
			}
			if (!context.UseA1Style)
			{
				builder.Append('R');
				if (this.cursor.IsFirstRowAbsolute())
				{
					builder.Append(this.cursor.FirstRow() + 1);
				}
				else
				{
					builder.Append('[');
					builder.Append(this.cursor.FirstRow() - context.CurrentRow);
					builder.Append(']');
				}
				builder.Append('C');
				if (this.cursor.IsFirstColumnAbsolute())
				{
					builder.Append(this.cursor.FirstColumn() + 1);
				}
				else
				{
					builder.Append('[');
					builder.Append(this.cursor.FirstColumn() - context.CurrentColumn);
					builder.Append(']');
				}
				// A single cell without ForceRange stops after the first corner.
				if (!this.cursor.ForceRange() && this.cursor.FirstRow() == this.cursor.LastRow() && this.cursor.FirstColumn() == this.cursor.LastColumn())
				{
					return;
				}
				builder.Append("");
				if (this.cursor.IsLastRowAbsolute())
				{
					builder.Append(this.cursor.LastRow() + 1);
				}
				else
				{
					builder.Append('[');
					builder.Append(this.cursor.LastRow() - context.CurrentRow);
					builder.Append(']');
				}
				builder.Append('C');
				if (this.cursor.IsLastColumnAbsolute())
				{
					builder.Append(this.cursor.LastColumn() + 1);
				}
				else
				{
					builder.Append('[');
					builder.Append(this.cursor.LastColumn() - context.CurrentColumn);
					builder.Append(']');
				}
				return;
			}
		}
		// A1 form: optional '$', column name, optional '$', then the 1-based row, so row index 0
		// is written as 1.
		if (this.cursor.IsFirstColumnAbsolute())
		{
			builder.Append('$');
		}
		builder.Append(ColumnName.FromIndex(this.cursor.FirstColumn()));
		if (this.cursor.IsFirstRowAbsolute())
		{
			builder.Append('$');
		}
		builder.Append(this.cursor.FirstRow() + 1);
		if (!this.cursor.ForceRange() && this.cursor.FirstRow() == this.cursor.LastRow() && this.cursor.FirstColumn() == this.cursor.LastColumn())
		{
			return;
		}
		builder.Append(':');
		if (this.cursor.IsLastColumnAbsolute())
		{
			builder.Append('$');
		}
		builder.Append(ColumnName.FromIndex(this.cursor.LastColumn()));
		if (this.cursor.IsLastRowAbsolute())
		{
			builder.Append('$');
		}
		builder.Append(this.cursor.LastRow() + 1);
	}
}
