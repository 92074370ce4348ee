/*
 * Turns a rectangular cell area inside a parsed formula into values, argument evaluators or
 * address text. The evaluating paths start with ResolveLocation, which maps some sheet locations
 * to null, and null is then read as the current sheet. Evaluate either reads one cell by implicit
 * intersection with the formula's position or, when AssignSheet has set an owner cell, computes
 * the value and stores it into that cell. BuildArgument picks an evaluator by the area's shape and
 * location and caches it in the context, keyed by area and location. AppendAddress writes the area
 * in A1 or R1C1 notation.
 */
using System.Text;

internal class AreaReferenceToken : AreaTokenBase
{
	private CellRange7 _area;

	/// <summary>
	/// Cell that receives this token's result; set by AssignSheet, and while it is non-null
	/// Evaluate writes its result into it.
	/// </summary>
	private Cell2 _ownerCell;

	public AreaReferenceToken(CellRange7 area)
	{
		_area = area;
	}

	public CellRange7 Area()
	{
		return _area;
	}

	/// <summary>
	/// A null resolved location means the current sheet, so it returns false; otherwise only the
	/// book index is compared, not the sheet.
	/// </summary>
	internal bool IsOnOtherSheet(ParseContext context)
	{
		CellLocation location = ResolveLocation(context);
		if (location != null)
			return !(location.BookIndex == context.GetSelfBookIndex());

		return false;
	}

	public override ExpressionKind GetValueKind()
	{
		return ExpressionKind.AreaReference;
	}

	public override object GetValue()
	{
		return _area;
	}

	public override BindingScope EvaluateEmpty(ParseContext context)
	{
		return BindingScope.None;
	}

	public override byte GetPriority()
	{
		return 255;
	}

	public override Cell2 Sheet()
	{
		return _ownerCell;
	}

	public override bool AssignSheet(Cell2 cell)
	{
		_ownerCell = cell;
		return true;
	}

	public override Cell Evaluate(ParseContext context)
	{
		CellLocation location = ResolveLocation(context);
		// A location spanning more than one sheet cannot yield a single value, so it becomes #REF.
		if (location != null && location.FirstSheet != location.LastSheet)
			return ErrorToken.RefError;

		// With no owner cell, the area is intersected with the formula's own row and column taken
		// from the context.
		if (_ownerCell == null)
			return Intersect(context, location, context.Row, (int)context.Column, true);

		// If the owner's value is already up to date, it is returned without reading the area
		// again.
		if (!_ownerCell.NeedsCalculation(context))
			return _ownerCell.GetValue(context);

		// An area without a sheet prefix must be read from the owner's sheet, not from
		// context.CurrentSheet, so the location is pinned to that sheet's index.
		if (location == null && !ReferenceEquals(_ownerCell.GetTable().GetWorksheet(), context.CurrentSheet))
		{
			int sheetIndex = _ownerCell.GetTable().GetWorksheet().GetIndex();
			location = context.CreateLocation(sheetIndex, sheetIndex);
		}

		Cell result = Intersect(context, location, _ownerCell.GetRow(), _ownerCell.GetColumn(), true);
		// While SetValue runs, _ownerCell is null, so any call to Evaluate on this token during it
		// takes the intersection path instead of writing to the owner again.
		Cell2 cell = _ownerCell;
		_ownerCell = null;
		cell.SetValue(result, context, true);
		_ownerCell = cell;
		return result;
	}

	public override Cell EvaluateOffset(int rowOffset, int columnOffset, ParseContext context)
	{
		// Offsets count from the area's top-left corner: for an area starting at row 2, column 2,
		// offsets (1, 0) read row 3, column 2, without forcing formula calculation.
		return GetCellValue(context, ResolveLocation(context), rowOffset + _area.GetFirstRow(), columnOffset + _area.GetFirstColumn(), false);
	}

	/// <summary>
	/// Implicit intersection. A single cell is read directly. A single row uses the caller's
	/// column, and a single column uses the caller's row. Otherwise both must fall inside the area,
	/// or the result is #VALUE. Example: rows 1–4 in column 1, called from row 2, reads row 2,
	/// column 1; called from row 0 it gives #VALUE.
	/// </summary>
	private Cell Intersect(ParseContext context, CellLocation location, int row, int column, bool evaluateFormula)
	{
		if (_area.GetFirstRow() == _area.GetLastRow())
		{
			if (_area.GetFirstColumn() == _area.GetLastColumn())
			{
				row = _area.GetFirstRow();
				column = _area.GetFirstColumn();
			}
			else
			{
				if (_area.GetFirstColumn() > column || _area.GetLastColumn() < column)
					return ErrorToken.ValueError;

				row = _area.GetFirstRow();
			}
		}
		else
		{
			if (_area.GetFirstRow() > row || _area.GetLastRow() < row)
				return ErrorToken.ValueError;

			if (_area.GetFirstColumn() == _area.GetLastColumn())
			{
				column = _area.GetFirstColumn();
			}
			else if (_area.GetFirstColumn() > column || _area.GetLastColumn() < column)
			{
				return ErrorToken.ValueError;
			}
		}

		return GetCellValue(context, location, row, column, evaluateFormula);
	}

	/// <summary>
	/// Reads from the current sheet when the location is null, through ArrayHelper for another
	/// book, or by sheet index in this book; evaluateFormula decides whether ReadCell may
	/// recalculate the cell first.
	/// </summary>
	private Cell GetCellValue(ParseContext context, CellLocation location, int row, int column, bool evaluateFormula)
	{
		if (location == null)
		{
			Cell2 localCell = context.CurrentSheet.GetCells().GetCell(row, column);
			if (!evaluateFormula)
				return ArrayFactory.ToValue(localCell, context);

			return ReadCell(localCell, context);
		}

		if (location.BookIndex != context.GetSelfBookIndex())
			return ArrayFactory.ToValue(ArrayHelper.GetExternalCell(context.GetWorksheets(), (int)location.BookIndex, (int)location.FirstSheet, row, column), context);

		if (location.FirstSheet < context.GetWorksheets().Count)
		{
			Cell2 sheetCell = context.GetWorksheets().GetSheet((int)location.FirstSheet).GetCells().GetCell(row, column);
			if (!evaluateFormula)
				return ArrayFactory.ToValue(sheetCell, context);

			return ReadCell(sheetCell, context);
		}

		// A sheet index at or beyond the worksheet count yields #REF.
		return ErrorToken.RefError;
	}

	private Cell ReadCell(Cell2 cell, ParseContext context)
	{
		if (cell == null)
			return null;

		// A formula is recalculated only when the context allows formula calculation and the cell
		// reports that it needs it; a null cell yields null.
		if (cell.HasFormula() && context.CalculateFormulas && cell.NeedsCalculation(context))
			ArrayFactory.Calculate(cell, context);

		return cell.GetValue(context);
	}

	private CellLocation ResolveLocation(ParseContext context)
	{
		CellLocation location = _area.GetLocation();
		// When both sheet indexes are 65534 and the book entry is of kind InternalReference, the
		// location is dropped, so later code reads the current sheet.
		if (location != null
			&& location.FirstSheet == 65534
			&& location.LastSheet == 65534
			&& context.GetWorksheets().GetExternBooks().GetBook((int)location.BookIndex).GetKind() == ArgKind.InternalReference)
		{
			location = null;
		}

		return location;
	}

	/// <summary>
	/// Returns true when the location is in this book and its first sheet index is at or past the
	/// worksheet count; callers turn that into #REF.
	/// </summary>
	internal bool IsInBounds(CellLocation location, ParseContext context)
	{
		if (location == null)
			return false;

		if (location.BookIndex != context.GetSelfBookIndex())
			return false;

		return location.FirstSheet >= context.GetWorksheets().Count;
	}

	public override Cell Simplify(ParseContext context)
	{
		if (IsInBounds(ResolveLocation(context), context))
			return ErrorToken.RefError;

		return this;
	}

	/// <summary>
	/// Returns #REF for such a location. A None scope wraps the range itself. A single cell is read
	/// at once into a constant. Larger areas get a cached evaluator.
	/// </summary>
	public override ArgumentEvaluator BuildArgument(ParseContext context, BindingScope scope)
	{
		CellLocation location = ResolveLocation(context);
		if (IsInBounds(location, context))
			return new ConstantExpression((Cell)ErrorToken.RefError);

		if (scope == BindingScope.None)
		{
			// When ResolveLocation changed the location, a copy of the area carries it, so the
			// shared _area is left untouched.
			CellRange7 range = _area;
			if (!ReferenceEquals(location, _area.GetLocation()))
			{
				range = new CellRange7(_area);
				range.SetLocation(location);
			}

			return new ErrorWrapper(range);
		}

		if (_area.IsSingleCell())
		{
			Cell value;
			if (location == null || ReferenceEquals(location, context.CurrentLocation))
				value = ArrayFactory.ToValue(context.CurrentSheet.GetCells().GetCell(_area.GetFirstRow(), _area.GetFirstColumn()), context);
			else if (location.BookIndex != context.GetSelfBookIndex())
				value = ArrayFactory.ToValue(ArrayHelper.GetExternalCell(context.GetWorksheets(), (int)location.BookIndex, (int)location.FirstSheet, _area.GetFirstRow(), _area.GetFirstColumn()), context);
			else
				value = ArrayFactory.ToValue(context.GetWorksheets().GetSheet((int)location.FirstSheet).GetCells().GetCell(_area.GetFirstRow(), _area.GetFirstColumn()), context);

			return new ConstantExpression(value, ExpressionKind.AreaReference);
		}

		// A null location is replaced by CurrentLocation, so lookups and stores in the cache use
		// the same key as a reference to the current sheet.
		if (location == null)
			location = context.CurrentLocation;

		ArgumentEvaluator argument = context.GetCachedArgument(_area, location);
		if (argument != null)
			return argument;

		if (ReferenceEquals(location, context.CurrentLocation))
		{
			argument = CreateEvaluator(context, context.CurrentSheet.GetCells());
			context.CacheArgument(_area, location, argument);
			return argument;
		}

		if (location.BookIndex != context.GetSelfBookIndex())
		{
			argument = new ArraySlice(context, _area);
			context.CacheArgument(_area, location, (ArgumentEvaluator)null);
			return argument;
		}

		WorkbookContext2 sheets = context.GetWorksheets();
		if (location.FirstSheet == location.LastSheet)
		{
			argument = CreateEvaluator(context, sheets.GetSheet((int)location.FirstSheet).GetCells());
		}
		else
		{
			// One evaluator for each sheet from FirstSheet to LastSheet inclusive: sheets 2 to 4
			// give 3 parts.
			ArgumentEvaluator[] parts = new ArgumentEvaluator[location.LastSheet - location.FirstSheet + 1];
			for (int i = 0; i < parts.Length; i++)
				parts[i] = CreateEvaluator(context, sheets.GetSheet(location.FirstSheet + i).GetCells());

			argument = new PartitionedSequence(parts, _area.GetRowCount(), _area.GetColumnCount());
		}

		context.CacheArgument(_area, location, argument);
		return argument;
	}

	/// <summary>
	/// Multi-row areas use RangeArgument. A single row reads that row's cells directly, or gives an
	/// empty block as wide as the area when the row doesn't exist.
	/// </summary>
	private ArgumentEvaluator CreateEvaluator(ParseContext context, BlockTable table)
	{
		if (_area.GetRowCount() != 1)
			return new RangeArgument(context, table, _area.GetFirstRow(), _area.GetFirstColumn(), _area.GetLastRow(), _area.GetLastColumn());

		Row2 row = table.GetRow(_area.GetFirstRow());
		if (row == null)
			return new CellBlock((Cell[])null, false, 0, _area.GetColumnCount(), 0, 1, ExpressionKind.AreaReference);

		return new ReferenceEvaluator(context, row, _area.GetFirstColumn(), _area.GetLastColumn());
	}

	public override void AppendAddress(StringBuilder builder, ParseContext context)
	{
		// Key passed to DecryptString for the text written between the first and last part in the
		// R1C1 forms.
		int stringKey = 11;

		if (_area.GetLocation() != null)
		{
			// Without a context the sheet name is written from the location alone; with one, the
			// context is also passed in.
			if (context == null)
				FormulaWriter2.AppendSheetName(_area.GetLocation(), builder);
			else
				FormulaWriter2.AppendSheetName(context, _area.GetLocation(), builder);

			builder.Append('!');
		}

		if (context != null)
		{
			// The area spans column 0 through the context's maximum column, with matching absolute
			// flags, so it is written as a whole-row range.
			if (_area.GetFirstColumn() == 0
				&& _area.IsFirstColumnAbsolute() == _area.IsLastColumnAbsolute()
				&& _area.GetLastColumn() == context.GetMaxColumn())
			{
				if (context.UseA1Style)
				{
					if (_area.IsFirstRowAbsolute())
						builder.Append('$');
					// Rows are stored 0-based and written 1-based: stored rows 1 to 3 print as
					// "2:4".
					builder.Append(_area.GetFirstRow() + 1);
					builder.Append(':');
					if (_area.IsLastRowAbsolute())
						builder.Append('$');
					builder.Append(_area.GetLastRow() + 1);
					return;
				}

				builder.Append('R');
				if (_area.IsFirstRowAbsolute())
				{
					builder.Append(_area.GetFirstRow() + 1);
				}
				else
				{
					builder.Append('[');
					// A relative row is written as its offset from the context row: row 1 seen
					// from context row 3 prints "R[-2]".
					builder.Append(_area.GetFirstRow() - context.Row);
					builder.Append(']');
				}

				builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecryptString("", stringKey));

				if (_area.IsLastRowAbsolute())
				{
					builder.Append(_area.GetLastRow() + 1);
				}
				else
				{
					builder.Append('[');
					builder.Append(_area.GetLastRow() - context.Row);
					builder.Append(']');
				}
				return;
			}

			// Same shortcut for a whole-column range spanning row 0 through the maximum row.
			if (_area.GetFirstRow() == 0
				&& _area.IsFirstRowAbsolute() == _area.IsLastRowAbsolute()
				&& _area.GetLastRow() == context.GetMaxRow())
			{
				if (context.UseA1Style)
				{
					if (_area.IsFirstColumnAbsolute())
						builder.Append('$');
					builder.Append(DateConverter.GetColumnName(_area.GetFirstColumn()));
					builder.Append(':');
					if (_area.IsLastColumnAbsolute())
						builder.Append('$');
					builder.Append(DateConverter.GetColumnName(_area.GetLastColumn()));
					return;
				}

				builder.Append('C');
				if (_area.IsFirstColumnAbsolute())
				{
					builder.Append(_area.GetFirstColumn() + 1);
				}
				else
				{
					builder.Append('[');
					builder.Append(_area.GetFirstColumn() - context.Column);
					builder.Append(']');
				}

				builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecryptString("", stringKey));

				if (_area.IsLastColumnAbsolute())
				{
					builder.Append(_area.GetLastColumn() + 1);
				}
				else
				{
					builder.Append('[');
					builder.Append(_area.GetLastColumn() - context.Column);
					builder.Append(']');
				}
				return;
			}

			if (!context.UseA1Style)
			{
				builder.Append('R');
				if (_area.IsFirstRowAbsolute())
				{
					builder.Append(_area.GetFirstRow() + 1);
				}
				else
				{
					builder.Append('[');
					builder.Append(_area.GetFirstRow() - context.Row);
					builder.Append(']');
				}

				builder.Append('C');
				if (_area.IsFirstColumnAbsolute())
				{
					builder.Append(_area.GetFirstColumn() + 1);
				}
				else
				{
					builder.Append('[');
					builder.Append(_area.GetFirstColumn() - context.Column);
					builder.Append(']');
				}

				// Unless ForceRange is set, a single cell stops after its first corner, giving
				// e.g. "R2C3" rather than a two-corner range.
				if (!_area.ForceRange()
					&& _area.GetFirstRow() == _area.GetLastRow()
					&& _area.GetFirstColumn() == _area.GetLastColumn())
					return;

				builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecryptString("", stringKey));

				if (_area.IsLastRowAbsolute())
				{
					builder.Append(_area.GetLastRow() + 1);
				}
				else
				{
					builder.Append('[');
					builder.Append(_area.GetLastRow() - context.Row);
					builder.Append(']');
				}

				builder.Append('C');
				if (_area.IsLastColumnAbsolute())
				{
					builder.Append(_area.GetLastColumn() + 1);
				}
				else
				{
					builder.Append('[');
					builder.Append(_area.GetLastColumn() - context.Column);
					builder.Append(']');
				}
				return;
			}
		}

		// A1 notation, also used whenever no context is given: an absolute first corner at row 0,
		// column 0 prints "$A$1".
		if (_area.IsFirstColumnAbsolute())
			builder.Append('$');
		builder.Append(DateConverter.GetColumnName(_area.GetFirstColumn()));
		if (_area.IsFirstRowAbsolute())
			builder.Append('$');
		builder.Append(_area.GetFirstRow() + 1);

		if (!_area.ForceRange()
			&& _area.GetFirstRow() == _area.GetLastRow()
			&& _area.GetFirstColumn() == _area.GetLastColumn())
			return;

		builder.Append(':');
		if (_area.IsLastColumnAbsolute())
			builder.Append('$');
		builder.Append(DateConverter.GetColumnName(_area.GetLastColumn()));
		if (_area.IsLastRowAbsolute())
			builder.Append('$');
		builder.Append(_area.GetLastRow() + 1);
	}
}
