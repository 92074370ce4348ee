/*
 * Evaluates, relocates and prints one area reference inside a formula, reading cell values from
 * the current sheet, another sheet of the same book or an external book. Every path first calls
 * ResolveSheet, which may turn the stored sheet into null so the area is read from
 * context.CurrentSheet. Evaluate works in one of two ways: with no bound target it takes the
 * implicit intersection of the area with the context's current row and column, and with a target
 * bound through TrySetTarget it computes the value at the target's own position and stores it into
 * that cell. Relocate builds range values and caches them in the context under the reference and
 * sheet. AppendTo writes the reference in A1 or R1C1 form.
 */
using System.Text;

internal class AreaReferenceToken : FormulaToken
{
	private readonly AreaReference reference;

	/// <summary>
	/// Cell bound by TrySetTarget; while it is non-null, Evaluate intersects at this cell's
	/// position instead of the context's current position.
	/// </summary>
	private CellImage target;

	public AreaReferenceToken(AreaReference reference)
	{
		this.reference = reference;
	}

	public AreaReference GetOwner
	{
		get
		{
			return this.reference;
		}
	}

	/// <summary>
	/// True only when the resolved sheet exists and names a book other than the context's own book.
	/// </summary>
	internal bool IsStale(EvaluationContext context)
	{
		SheetReference sheet = this.ResolveSheet(context);
		return sheet != null && sheet.BookIndex != context.BookIndex();
	}

	public override OperandKind ValueKind
	{
		get
		{
			return OperandKind.Reference;
		}
	}

	public override object Value
	{
		get
		{
			return this.reference;
		}
	}

	public override ReferenceAccess GetAccess(EvaluationContext context)
	{
		return ReferenceAccess.Reference;
	}

	public override byte Sentinel
	{
		get
		{
			return byte.MaxValue;
		}
	}

	public override CellImage Target
	{
		get
		{
			return this.target;
		}
	}

	/// <summary>
	/// Accepts any cell, including null, which unbinds the token, and always reports success.
	/// </summary>
	public override bool TrySetTarget(CellImage cell)
	{
		this.target = cell;
		return true;
	}

	public override FormulaValue Evaluate(EvaluationContext context)
	{
		SheetReference sheet = this.ResolveSheet(context);
		// A reference that spans several sheets has no single value here, so it evaluates to an
		// invalid-reference error.
		if (sheet != null && sheet.FirstSheet != sheet.LastSheet)
		{
			return ErrorValue.InvalidReference;
		}
		if (this.target == null)
		{
			return this.GetIntersection(context, sheet, context.CurrentRow, (int)context.CurrentColumn, true);
		}
		// When the bound cell is already up to date, its stored value is returned and no
		// intersection is computed.
		if (!this.target.NeedsRecalculation(context))
		{
			return this.target.GetValue(context);
		}
		// A local reference whose bound cell lives on a sheet other than the current one is pinned
		// to that cell's sheet, so the read happens where the cell is.
		if (sheet == null && !object.ReferenceEquals(this.target.Row().Sheet(), context.CurrentSheet))
		{
			int index = this.target.Row().Sheet().Index();
			sheet = context.GetSheetReference(index, index);
		}
		FormulaValue value = this.GetIntersection(context, sheet, this.target.RowIndex(), this.target.ColumnIndex(), true);
		// The target is cleared while the cell stores its value, so any call back into Evaluate
		// during SetValue takes the null-target branch; it is then restored.
		CellImage cell = this.target;
		this.target = null;
		cell.SetValue(value, context, true);
		this.target = cell;
		return value;
	}

	/// <summary>
	/// Row and column are offsets from the area's top-left corner, e.g. (1, 2) on an area starting
	/// at row 4, column 3 reads row 5, column 5, without forcing recalculation.
	/// </summary>
	public override FormulaValue EvaluateAt(int row, int column, EvaluationContext context)
	{
		return this.GetValueAt(context, this.ResolveSheet(context), row + this.reference.FirstRow(), column + this.reference.FirstColumn(), false);
	}

	/// <summary>
	/// Implicit intersection: a dimension of size one is fixed to the area's own row or column,
	/// otherwise the given position must lie inside the area. Example: rows 2..5 in one column with
	/// current row 4 reads row 4 of that column, while current row 7 gives an invalid-value error.
	/// </summary>
	private FormulaValue GetIntersection(EvaluationContext context, SheetReference sheet, int row, int column, bool evaluate)
	{
		if (this.reference.FirstRow() == this.reference.LastRow())
		{
			if (this.reference.FirstColumn() == this.reference.LastColumn())
			{
				row = this.reference.FirstRow();
				column = this.reference.FirstColumn();
			}
			else
			{
				if (column < this.reference.FirstColumn() || column > this.reference.LastColumn())
				{
					return ErrorValue.InvalidValue;
				}
				row = this.reference.FirstRow();
			}
		}
		else
		{
			if (row < this.reference.FirstRow() || row > this.reference.LastRow())
			{
				return ErrorValue.InvalidValue;
			}
			if (this.reference.FirstColumn() == this.reference.LastColumn())
			{
				column = this.reference.FirstColumn();
			}
			else if (column < this.reference.FirstColumn() || column > this.reference.LastColumn())
			{
				return ErrorValue.InvalidValue;
			}
		}
		return this.GetValueAt(context, sheet, row, column, evaluate);
	}

	private FormulaValue GetValueAt(EvaluationContext context, SheetReference sheet, int row, int column, bool evaluate)
	{
		// A null sheet means the current sheet of the context.
		if (sheet == null)
		{
			CellImage localCell = context.CurrentSheet.Cells().GetCell(row, column);
			if (evaluate)
			{
				return this.EvaluateCell(localCell, context);
			}
			return ValueResolver.GetCellValue(localCell, context);
		}
		// Cells in another book are read through ExternalCellLookup, and evaluate is ignored on
		// that path.
		if (sheet.BookIndex != context.BookIndex())
		{
			return ValueResolver.GetCellValue(ExternalCellLookup.GetCell(context.Sheets(), (int)sheet.BookIndex, (int)sheet.FirstSheet, row, column), context);
		}
		// A sheet index at or past the sheet count has no sheet to read, so it yields an
		// invalid-reference error before GetSheet is reached.
		if (sheet.FirstSheet >= context.Sheets().Count)
		{
			return ErrorValue.InvalidReference;
		}
		CellImage cell = context.Sheets().GetSheet((int)sheet.FirstSheet).Cells().GetCell(row, column);
		if (evaluate)
		{
			return this.EvaluateCell(cell, context);
		}
		return ValueResolver.GetCellValue(cell, context);
	}

	private FormulaValue EvaluateCell(CellImage cell, EvaluationContext context)
	{
		// A missing cell gives null rather than an error value.
		if (cell == null)
		{
			return null;
		}
		// A formula cell is recalculated only when on-demand calculation is on and the cell
		// reports it needs it; otherwise its stored value is returned.
		if (cell.HasFormula() && context.CalculateOnDemand && cell.NeedsRecalculation(context))
		{
			ValueResolver.Recalculate(cell, context);
		}
		return cell.GetValue(context);
	}

	private SheetReference ResolveSheet(EvaluationContext context)
	{
		SheetReference sheet = this.reference.Sheet();
		// A sheet reference whose first and last sheet are both 65534, in a book whose Kind is
		// Internal, is replaced by null, so the area is treated as local to the current sheet.
		if (sheet != null && sheet.FirstSheet == 65534 && sheet.LastSheet == 65534 && context.Sheets().Books().GetBook((int)sheet.BookIndex).Kind() == CellType.Internal)
		{
			sheet = null;
		}
		return sheet;
	}

	/// <summary>
	/// True when the sheet is in the context's own book but its first index is not below the sheet
	/// count.
	/// </summary>
	internal bool IsAt(SheetReference sheet, EvaluationContext context)
	{
		return sheet != null && sheet.BookIndex == context.BookIndex() && context.Sheets().Count <= sheet.FirstSheet;
	}

	public override FormulaValue Simplify(EvaluationContext context)
	{
		// Such an out-of-range reference collapses to an invalid-reference error; otherwise the
		// token itself is returned unchanged.
		return this.IsAt(this.ResolveSheet(context), context) ? ErrorValue.InvalidReference : this;
	}

	public override RangeValue Relocate(EvaluationContext context, ReferenceAccess access)
	{
		SheetReference sheet = this.ResolveSheet(context);
		if (this.IsAt(sheet, context))
		{
			return new SingleValueRange(ErrorValue.InvalidReference);
		}
		if (access == ReferenceAccess.Reference)
		{
			AreaReference area = this.reference;
			// If ResolveSheet changed the sheet, a copy of the area gets the new sheet, so the
			// stored reference is left unchanged.
			if (!object.ReferenceEquals(sheet, this.reference.Sheet()))
			{
				area = new AreaReference(this.reference);
				area.SetSheet(sheet);
			}
			return new ReferenceRange(area);
		}
		// A single cell is read right away and wrapped as a one-value range, still marked as a
		// reference.
		if (this.reference.IsSingleCell())
		{
			FormulaValue value;
			if (sheet == null || object.ReferenceEquals(sheet, context.LocalSheet))
			{
				value = ValueResolver.GetCellValue(context.CurrentSheet.Cells().GetCell(this.reference.FirstRow(), this.reference.FirstColumn()), context);
			}
			else if (sheet.BookIndex != context.BookIndex())
			{
				value = ValueResolver.GetCellValue(ExternalCellLookup.GetCell(context.Sheets(), (int)sheet.BookIndex, (int)sheet.FirstSheet, this.reference.FirstRow(), this.reference.FirstColumn()), context);
			}
			else
			{
				value = ValueResolver.GetCellValue(context.Sheets().GetSheet((int)sheet.FirstSheet).Cells().GetCell(this.reference.FirstRow(), this.reference.FirstColumn()), context);
			}
			return new SingleValueRange(value, OperandKind.Reference);
		}
		if (sheet == null)
		{
			sheet = context.LocalSheet;
		}
		// Ranges are cached per reference and sheet, so repeated relocation of the same area
		// reuses one range object.
		RangeValue range = context.GetCachedRange(this.reference, sheet);
		if (range != null)
		{
			return range;
		}
		if (object.ReferenceEquals(sheet, context.LocalSheet))
		{
			range = this.CreateRange(context, context.CurrentSheet.Cells());
			context.CacheRange(this.reference, sheet, range);
			return range;
		}
		if (sheet.BookIndex != context.BookIndex())
		{
			range = new UnresolvedRange(context, this.reference);
			// For another book null is cached, so each later call also misses the cache and builds
			// a fresh UnresolvedRange.
			context.CacheRange(this.reference, sheet, null);
			return range;
		}
		EmitContext sheets = context.Sheets();
		if (sheet.FirstSheet == sheet.LastSheet)
		{
			range = this.CreateRange(context, sheets.GetSheet((int)sheet.FirstSheet).Cells());
		}
		else
		{
			// One range per sheet in the span, e.g. sheets 2 through 4 give 3 ranges of the same
			// row and column counts.
			RangeValue[] ranges = new RangeValue[sheet.LastSheet - sheet.FirstSheet + 1];
			for (int i = 0; i < ranges.Length; i++)
			{
				ranges[i] = this.CreateRange(context, sheets.GetSheet((int)sheet.FirstSheet + i).Cells());
			}
			range = new MultiSheetRange(ranges, this.reference.RowCount(), this.reference.ColumnCount());
		}
		context.CacheRange(this.reference, sheet, range);
		return range;
	}

	private RangeValue CreateRange(EvaluationContext context, FontMetrics cells)
	{
		// An area of more than one row becomes a block range; a single row is read from that row's
		// storage.
		if (this.reference.RowCount() != 1)
		{
			return new BlockRange(context, cells, this.reference.FirstRow(), this.reference.FirstColumn(), this.reference.LastRow(), this.reference.LastColumn());
		}
		RowStorage row = cells.GetRow(this.reference.FirstRow());
		if (row == null)
		{
			// A row with no storage yields an empty array one row high and ColumnCount columns
			// wide.
			return new ArrayValue((FormulaValue[])null, false, 0, this.reference.ColumnCount(), 0, 1, OperandKind.Reference);
		}
		return new RowSegmentRange(context, row, this.reference.FirstColumn(), this.reference.LastColumn());
	}

	public override void AppendTo(StringBuilder builder, EvaluationContext context)
	{
		// A sheet prefix is written first and then separated by '!', using the context-aware
		// formatter when a context is available.
		if (this.reference.Sheet() != null)
		{
			if (context == null)
			{
				SheetPrefixFormatter.Append(this.reference.Sheet(), builder);
			}
			else
			{
				SheetPrefixFormatter.Append(context, this.reference.Sheet(), builder);
			}
			builder.Append('!');
		}
		// Spans every column from 0 to MaxColumn with matching column absoluteness, so it prints
		// as a row range such as "$3:5"; row indexes are zero-based and shown plus one.
		bool wholeRows = context != null
			&& this.reference.FirstColumn() == 0
			&& this.reference.IsFirstColumnAbsolute() == this.reference.IsLastColumnAbsolute()
			&& this.reference.LastColumn() == context.MaxColumn();
		if (wholeRows)
		{
			if (context.IsA1Style)
			{
				if (this.reference.IsFirstRowAbsolute())
				{
					builder.Append('$');
				}
				builder.Append(this.reference.FirstRow() + 1);
				builder.Append(':');
				if (this.reference.IsLastRowAbsolute())
				{
					builder.Append('$');
				}
				builder.Append(this.reference.LastRow() + 1);
				return;
			}
			builder.Append('R');
			// In R1C1 form a relative row is printed as an offset from the current row, e.g. first
			// row 5 with current row 3 gives "R[2]", and an absolute row prints its one-based
			// number.
			if (!this.reference.IsFirstRowAbsolute())
			{
				builder.Append('[');
				builder.Append(this.reference.FirstRow() - context.CurrentRow);
				builder.Append(']');
			}
			else
			{
				builder.Append(this.reference.FirstRow() + 1);
			}
			builder.Append("");
			if (!this.reference.IsLastRowAbsolute())
			{
				builder.Append('[');
				builder.Append(this.reference.LastRow() - context.CurrentRow);
				builder.Append(']');
				return;
			}
			builder.Append(this.reference.LastRow() + 1);
			return;
		}
		// Spans every row from 0 to MaxRow with matching row absoluteness, so it prints as a
		// column range by column name, or by C numbers in R1C1 form.
		bool wholeColumns = context != null
			&& this.reference.FirstRow() == 0
			&& this.reference.IsFirstRowAbsolute() == this.reference.IsLastRowAbsolute()
			&& this.reference.LastRow() == context.MaxRow();
		if (wholeColumns)
		{
			if (context.IsA1Style)
			{
				if (this.reference.IsFirstColumnAbsolute())
				{
					builder.Append('$');
				}
				builder.Append(AttributeFormatter.GetColumnName(this.reference.FirstColumn()));
				builder.Append(':');
				if (this.reference.IsLastColumnAbsolute())
				{
					builder.Append('$');
				}
				builder.Append(AttributeFormatter.GetColumnName(this.reference.LastColumn()));
				return;
			}
			builder.Append('C');
			if (!this.reference.IsFirstColumnAbsolute())
			{
				builder.Append('[');
				builder.Append(this.reference.FirstColumn() - context.CurrentColumn);
				builder.Append(']');
			}
			else
			{
				builder.Append(this.reference.FirstColumn() + 1);
			}
			builder.Append("");
			if (!this.reference.IsLastColumnAbsolute())
			{
				builder.Append('[');
				builder.Append(this.reference.LastColumn() - context.CurrentColumn);
				builder.Append(']');
				return;
			}
			builder.Append(this.reference.LastColumn() + 1);
			return;
		}
		// A single cell is printed with no ':' part only when the reference is not flagged as an
		// area and its two corners coincide.
		bool singleCell = !this.reference.IsArea()
			&& this.reference.FirstRow() == this.reference.LastRow()
			&& this.reference.FirstColumn() == this.reference.LastColumn();
		// With no context the A1 form is always used, so the R1C1 code below, which needs
		// CurrentRow and CurrentColumn, is never reached without a context.
		if (context == null || context.IsA1Style)
		{
			if (this.reference.IsFirstColumnAbsolute())
			{
				builder.Append('$');
			}
			builder.Append(AttributeFormatter.GetColumnName(this.reference.FirstColumn()));
			if (this.reference.IsFirstRowAbsolute())
			{
				builder.Append('$');
			}
			builder.Append(this.reference.FirstRow() + 1);
			if (singleCell)
			{
				return;
			}
			builder.Append(':');
			if (this.reference.IsLastColumnAbsolute())
			{
				builder.Append('$');
			}
			builder.Append(AttributeFormatter.GetColumnName(this.reference.LastColumn()));
			if (this.reference.IsLastRowAbsolute())
			{
				builder.Append('$');
			}
			builder.Append(this.reference.LastRow() + 1);
			return;
		}
		builder.Append('R');
		if (!this.reference.IsFirstRowAbsolute())
		{
			builder.Append('[');
			builder.Append(this.reference.FirstRow() - context.CurrentRow);
			builder.Append(']');
		}
		else
		{
			builder.Append(this.reference.FirstRow() + 1);
		}
		builder.Append('C');
		if (!this.reference.IsFirstColumnAbsolute())
		{
			builder.Append('[');
			builder.Append(this.reference.FirstColumn() - context.CurrentColumn);
			builder.Append(']');
		}
		else
		{
			builder.Append(this.reference.FirstColumn() + 1);
		}
		if (singleCell)
		{
			return;
		}
		builder.Append("");
		if (!this.reference.IsLastRowAbsolute())
		{
			builder.Append('[');
			builder.Append(this.reference.LastRow() - context.CurrentRow);
			builder.Append(']');
		}
		else
		{
			builder.Append(this.reference.LastRow() + 1);
		}
		builder.Append('C');
		if (!this.reference.IsLastColumnAbsolute())
		{
			builder.Append('[');
			builder.Append(this.reference.LastColumn() - context.CurrentColumn);
			builder.Append(']');
			return;
		}
		builder.Append(this.reference.LastColumn() + 1);
	}
}
