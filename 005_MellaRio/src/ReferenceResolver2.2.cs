/*
 * Represents a cell-range reference inside a formula expression tree, holding the range in mac
 * and, optionally, a cell in mad that was handed in through the CellValue8 setter override. The
 * key normalized by GetFirstAddress drives most paths: a null key reads the context's own sheet, a
 * kcr that differs from the context's sheet index goes through RangeEvaluator.ExtractBlock, and
 * otherwise kcs and kct pick sheets of the book. Single-value evaluation narrows the range to one
 * cell by intersecting it with a row and column; binding builds grid, slice or per-sheet array
 * views; the text method writes the range back in A1 or R1C1 form.
 */
using System;
using System.Text;

internal partial class ReferenceResolver2 : ExpressionNode
{
	#region Constructors

	/// <summary>
	/// Every evaluation, binding and formatting path reads the range stored here, and nothing in
	/// the constructor checks its bounds or key.
	/// </summary>
	public ReferenceResolver2( CellRange12 arg )
	{
		mac = arg;
	}

	#endregion

	#region Public Properties

	/// <summary>
	/// Returns the same mac range that Scope exposes.
	/// </summary>
	public CellRange12 Context
	{
		get { return mac; }
	}

	#endregion

    /// <summary>
    /// A null key means the context's own sheet, so only a key that survives GetFirstAddress and
    /// whose kcr differs from the context's sheet index counts as foreign.
    /// </summary>
    internal bool IsForeignSheet(CellContext2 workbook)
    {
        CellAddress cell = this.GetFirstAddress(workbook);

        return cell != null && cell.kcr != workbook.GetSheetIndex();
    }

    #region PtgAddition Overrides

    public override ValueKind __n5feceb66ffc86f38d952786c()
    {
        return ValueKind.Reference;
    }

    public override object Scope
    {
        get { return mac; }
    }

    public override ElementDescriptor Evaluate2(CellContext2 arg)
    {
        return ElementDescriptor.None;
    }

    /// <summary>
    /// The value is fixed at byte.MaxValue for every instance and does not depend on the range.
    /// </summary>
    public override byte __n4e07408562bedb8b60ce05c1()
    {
        return byte.MaxValue;
    }

    /// <summary>
    /// Stays null until the CellValue8 setter override is called; while it is null, evaluation
    /// intersects with the context's RowIndex and ColumnIndex instead of the cell's coordinates.
    /// </summary>
    public override CellValue8 CurrentNode
    {
        get { return mad; }
    }

    /// <summary>
    /// The cell is stored unconditionally and the call always reports success.
    /// </summary>
    public override bool __n5feceb66ffc86f38d952786c(CellValue8 value)
    {
        mad = value;
        return true;
    }

    /// <summary>
    /// A key spanning more than one sheet index (kcs differs from kct) cannot be reduced to one
    /// value, so it yields NotAvailable before any cell is read.
    /// </summary>
    public override Expression __nef2d127de37b942baad06145(CellContext2 workbook)
    {
        CellAddress cell = this.GetFirstAddress(workbook);

        if (cell != null && cell.kcs != cell.kct)
        {
            return FormulaErrorValue.NotAvailable;
        }

        if (mad == null)
        {
            return this.Intersect(workbook, cell, workbook.RowIndex, workbook.ColumnIndex, true);
        }

        // If the stored cell declines TryWrite, its existing record is returned and no
        // intersection is made.
        if (!mad.TryWrite(workbook))
            return mad.CreateRecord(workbook);

        // With no key and a stored cell on another sheet, a key is built from that sheet's lpx
        // value, so the lookup targets the cell's sheet rather than the context's sheet.
        if (cell == null && !object.ReferenceEquals(mad.Sheet.agpp(), workbook.Sheet))
        {
            int row = mad.Sheet.agpp().lpx();
            cell = workbook.GetRangeForSheet(row, row);
        }

        Expression ret = Intersect(workbook, cell, mad.uac(), mad.Column, true);

        //Doing this to avoid error in case of recursion
        CellValue8 current = this.mad;
        // While WriteRecord runs, mad is null, so any re-entrant evaluation of this node takes the
        // intersect-with-context path instead of writing into the same cell again.
        this.mad = null;
        current.WriteRecord(ret, workbook, true);
        this.mad = current;

        return ret;
    }

    /// <summary>
    /// The offsets are relative to the range's top-left corner; for a range starting at row 4,
    /// column 2, the arguments (1, 0) read row 5, column 2. Passing false skips formula
    /// recalculation.
    /// </summary>
    public override Expression __n5feceb66ffc86f38d952786c(int row, int column, CellContext2 workbook)
    {
        return this.EvaluateAt(workbook, this.GetFirstAddress(workbook), mac.StartRow + row, mac.StartColumn2 + column, false);
    }

    #endregion

	#region Private Members

	/// <summary>
	/// Performs implicit intersection: a single-cell range ignores the given position, a single row
	/// keeps the given column, and a multi-row range keeps the given row. For a range covering rows
	/// 2 to 6 in column 3, a call at row 4, column 9 reads row 4, column 3, while a call at row 8
	/// returns Spill.
	/// </summary>
	private Expression Intersect( CellContext2 book, CellAddress cell, int ptgRow, int ptgCol, bool asArea )
	{
		if ( mac.StartRow == mac.EndRow )
		{
			if ( mac.StartColumn2 == mac.EndColumn )
			{
				ptgRow = mac.StartRow;
				ptgCol = mac.StartColumn2;
			}
			else
			{
				if ( ( mac.StartColumn2 > ptgCol ) || ( mac.EndColumn < ptgCol ) )
				{
					return FormulaErrorValue.Spill;
				}

				ptgRow = mac.StartRow;
			}
		}
		else
		{
			if ( ( mac.StartRow > ptgRow ) || ( mac.EndRow < ptgRow ) )
			{
				return FormulaErrorValue.Spill;
			}

			if ( mac.StartColumn2 == mac.EndColumn )
			{
				ptgCol = mac.StartColumn2;
			}
			else if ( ( mac.StartColumn2 > ptgCol ) || ( mac.EndColumn < ptgCol ) )
			{
				return FormulaErrorValue.Spill;
			}
		}

		return this.EvaluateAt(book, cell, ptgRow, ptgCol, asArea);
	}

    /// <summary>
    /// With asArea true, the cell goes through EvaluateCell, which can recompute a formula;
    /// otherwise it is wrapped directly by CellFactory.auct.
    /// </summary>
    private Expression EvaluateAt(CellContext2 book, CellAddress cell, int ptgRow, int ptgCol, bool asArea)
	{
		if ( cell == null )
		{
			CellValue8 current = book.Sheet.lnm().agpy(ptgRow, ptgCol);

			if ( asArea )
			{
				return this.EvaluateCell(current, book);
			}

			return CellFactory.auct(current, book);
		}

		// For a key on another sheet index, ExtractBlock receives kcr and kcs together with the
		// already intersected coordinates.
		if ( cell.kcr != book.GetSheetIndex() )
		{
			return CellFactory.auct(RangeEvaluator.ExtractBlock(book.GetBook(), (int)cell.kcr, (int)cell.kcs, ptgRow, ptgCol), book);
		}

		// A same-index key whose kcs is past the book's sheet count yields NotAvailable rather
		// than an out-of-range sheet lookup.
		if ( cell.kcs >= book.GetBook().Count )
		{
            return FormulaErrorValue.NotAvailable;
		}

		CellValue8 area3D = book.GetBook().tco((int)cell.kcs).lnm().agpy(ptgRow, ptgCol);

		if ( asArea )
		{
			return this.EvaluateCell(area3D, book);
		}

		return CellFactory.auct(area3D, book);
	}

    /// <summary>
    /// A missing cell yields null rather than an error value. The formula is recomputed through
    /// CellFactory.aucu only when the cell has one, the context IsVisible, and TryWrite succeeds;
    /// the record is created in every non-null case.
    /// </summary>
    private Expression EvaluateCell(CellValue8 area3D, CellContext2 book)
    {
        if (area3D == null)
        {
            return null;
        }

        if (area3D.HasFormula && book.IsVisible && area3D.TryWrite(book))
        {
            CellFactory.aucu(area3D, book);
        }

        return area3D.CreateRecord(book);
    }

    /// <summary>
	/// Determines first pxCellRange of this range
	/// </summary>
	/// <param name="workbook"></param>
	/// <returns></returns>
	private CellAddress GetFirstAddress(CellContext2 workbook)
	{
		// When kcs and kct both equal 65534 and the reference entry at kcr reports External, the
		// key is dropped, so callers handle it like a reference to the context's own sheet.
		CellAddress cell = mac.Key;

		if ( cell != null &&
			 cell.kcs == 65534 &&
			 cell.kct == 65534 &&
			 workbook.GetBook().tdq().ajxz((int)cell.kcr).aoiw() == ReferenceKind3.External )
		{
			cell = null;
		}

		return cell;
	}

    /// <summary>
    /// Only keys on the context's own sheet index are checked; a null key or a foreign one is never
    /// reported missing, and the test is kcs against the book's sheet count.
    /// </summary>
    internal bool IsMissingSheet(CellAddress cell, CellContext2 book)
	{
		if ( ( cell == null ) ||
			 ( cell.kcr != book.GetSheetIndex() ) )
		{
			return false;
        }

        return cell.kcs >= book.GetBook().Count;
	}

    /// <summary>
    /// A range of more than one row becomes a GridCursor over the full rectangle. A single row is
    /// sliced from StartColumn2 to EndColumn, and if that row does not exist in the grid, an
    /// EmptyExpression sized by ColumnCount is returned instead.
    /// </summary>
    private BindResult BindGrid(CellContext2 sheet, CellGrid topEp)
	{
        if (mac.RowCount != 1)
        {
            return new GridCursor(sheet, topEp, mac.StartRow, mac.StartColumn2, mac.EndRow, mac.EndColumn);
        }

        CellInfo4 row = topEp.agpz(mac.StartRow);

        if (row == null)
        {
            return new EmptyExpression((Expression[])null, false, 0, mac.ColumnCount, 0, 1, ValueKind.Reference);
        }

        return new ColumnSlice(sheet, row, mac.StartColumn2, mac.EndColumn);
    }

	#endregion

    #region Public Methods

    /// <summary>
    /// The node returns itself unless its key points past the book's sheets, in which case
    /// NotAvailable replaces it.
    /// </summary>
    public override Expression ResolveOperand(CellContext2 book)
    {
        CellAddress cell = GetFirstAddress(book);
        if (IsMissingSheet(cell, book))
        {
            return FormulaErrorValue.NotAvailable;
        }
        else
        {
            return this;
        }
    }

    /// <summary>
    /// Resolves the reference for binding in a fixed order: a missing sheet returns NotAvailable;
    /// no descriptor wraps the range as a plain value; a blank range reads only its top-left cell;
    /// everything else tries ResolveFormula before building grids.
    /// </summary>
    public override BindResult __n5feceb66ffc86f38d952786c(CellContext2 sheet, ElementDescriptor topEp)
    {
        CellAddress cell = GetFirstAddress(sheet);

        if (IsMissingSheet(cell, sheet))
        {
            return new ExpressionWrapper(FormulaErrorValue.NotAvailable);
        }

        if (topEp == ElementDescriptor.None)
        {
            CellRange12 ptg = this.mac;

            // If GetFirstAddress changed the key, a copy of the range carries the normalized key,
            // so mac itself keeps its original key.
            if (!object.ReferenceEquals(cell, this.mac.Key))
            {
                ptg = new CellRange12(this.mac);

                ptg.Key = cell;
            }

            return new ValueWrapper(ptg);
        }

        if (this.mac.IsBlank)
        {
            Expression value;

            // A key equal to sheet.Info counts as the current sheet here, the same as a null key.
            if (cell == null || object.ReferenceEquals(cell, sheet.Info))
            {
                value = CellFactory.auct(sheet.Sheet.lnm().agpy(mac.StartRow, mac.StartColumn2), sheet);
            }
            else if (cell.kcr != sheet.GetSheetIndex())
            {
                value = CellFactory.auct(RangeEvaluator.ExtractBlock(sheet.GetBook(), (int)cell.kcr,
                    (int)cell.kcs, mac.StartRow, mac.StartColumn2), sheet);
            }
            else
            {
                value = CellFactory.auct(sheet.GetBook().tco((int)cell.kcs).lnm().agpy(mac.StartRow,
                    mac.StartColumn2), sheet);
            }

            return new ExpressionWrapper(value, ValueKind.Reference);
        }

        // A null key is replaced by sheet.Info, so the later ReferenceEquals test selects the
        // current-sheet grid.
        if (cell == null)
        {
            cell = sheet.Info;
        }

        BindResult result = sheet.ResolveFormula(mac, cell);

        if (result != null)
        {
            return result;
        }

        if (object.ReferenceEquals(cell, sheet.Info))
        {
            result = BindGrid(sheet, sheet.Sheet.lnm());
        }
        else if (cell.kcr != sheet.GetSheetIndex())
        {
            // Foreign sheets get a GridRangeView and a chain entry with a null result, and the
            // method returns before the shared AddChainEntry call below.
            result = new GridRangeView(sheet, mac);
            sheet.AddChainEntry(mac, cell, null);
            return result;
        }
        else
        {
            SheetContext3 sheets = sheet.GetBook();

            if (cell.kcs == cell.kct)
            {
                result = BindGrid(sheet, sheets.tco((int)cell.kcs).lnm());
            }
            else
            {
                // One grid is built per sheet from kcs to kct inclusive; kcs 1 and kct 3 give
                // three grids, combined with the range's row and column counts.
                BindResult[] grids = new BindResult[cell.kct - cell.kcs + 1];

                for (int i = 0; i < grids.Length; i++)
                {
                    grids[i] = BindGrid(sheet, sheets.tco(cell.kcs + i).lnm());
                }

                result = new ArrayExpression(grids, mac.RowCount, mac.ColumnCount);
            }
        }

        // Records the built result with the range and key, so the chain holds every result bound
        // past the ResolveFormula lookup.
        sheet.AddChainEntry(mac, cell, result);

        return result;
    }

    #endregion

    #region IPtg Members

    /// <summary>
    /// Writes the range as formula text. A non-null key is prefixed with '!', formatted with the
    /// context when one is given. With a context, whole-row and whole-column ranges and the
    /// non-IsEnabled R1C1 form are handled first; the A1 form at the end is also used when
    /// fToFormula is null.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c(StringBuilder builder, CellContext2 fToFormula)
    {
        if (this.mac.Key != null)
        {
            if (fToFormula == null)
            {
                CellAddressFormatter.kca(this.mac.Key, builder);
            }
            else
            {
                CellAddressFormatter.kca(fToFormula, this.mac.Key, builder);
            }

            builder.Append('!');
        }

        if (fToFormula != null)
        {
            // Whole rows: the range starts at column 0, ends at the context's last column, and
            // Active equals Expandable. Zero-based rows 4 to 8 with Visible set and Editable clear
            // are written as "$5:9" in A1 form.
            if (mac.StartColumn2 == 0 && mac.Active == mac.Expandable &&
                mac.EndColumn == fToFormula.GetMaxColumnIndex())
            {
                if (fToFormula.IsEnabled)
                {
                    if (mac.Visible)
                    {
                        builder.Append('$');
                    }
                    builder.Append(mac.StartRow + 1);
                    builder.Append(':');
                    if (mac.Editable)
                    {
                        builder.Append('$');
                    }
                    builder.Append(mac.EndRow + 1);
                }
                else
                {
                    // In R1C1 form, an absolute row is written one-based, and a relative row is
                    // written as its offset from the context's RowIndex: StartRow 4 with RowIndex
                    // 2 gives "R[2]".
                    builder.Append('R');
                    if (mac.Visible)
                    {
                        builder.Append(mac.StartRow + 1);
                    }
                    else
                    {
                        builder.Append('[');
                        builder.Append(mac.StartRow - fToFormula.RowIndex);
                        builder.Append(']');
                    }
                    builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1154));
                    if (mac.Editable)
                    {
                        builder.Append(mac.EndRow + 1);
                    }
                    else
                    {
                        builder.Append('[');
                        builder.Append(mac.EndRow - fToFormula.RowIndex);
                        builder.Append(']');
                    }
                }
                return;
            }

            // Whole columns mirror the whole-row case. The range starts at row 0 and ends at the
            // context's last row, Visible equals Editable, and the Active and Expandable flags
            // select absolute column numbers.
            if (mac.StartRow == 0 && mac.Visible == mac.Editable &&
                mac.EndRow == fToFormula.GetMaxRowIndex())
            {
                if (fToFormula.IsEnabled)
                {
                    if (mac.Active)
                    {
                        builder.Append('$');
                    }
                    builder.Append(DateConverter.avfu(mac.StartColumn2));
                    builder.Append(':');
                    if (mac.Expandable)
                    {
                        builder.Append('$');
                    }
                    builder.Append(DateConverter.avfu(mac.EndColumn));
                }
                else
                {
                    builder.Append('C');
                    if (mac.Active)
                    {
                        builder.Append(mac.StartColumn2 + 1);
                    }
                    else
                    {
                        builder.Append('[');
                        builder.Append(mac.StartColumn2 - fToFormula.ColumnIndex);
                        builder.Append(']');
                    }
                    builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1154));
                    if (mac.Expandable)
                    {
                        builder.Append(mac.EndColumn + 1);
                    }
                    else
                    {
                        builder.Append('[');
                        builder.Append(mac.EndColumn - fToFormula.ColumnIndex);
                        builder.Append(']');
                    }
                }
                return;
            }

            // General R1C1 form: the start corner is always written, and the end corner is added
            // only when Dirty is set or the range covers more than one cell.
            if (!fToFormula.IsEnabled)
            {
                builder.Append('R');
                if (mac.Visible)
                {
                    builder.Append(mac.StartRow + 1);
                }
                else
                {
                    builder.Append('[');
                    builder.Append(mac.StartRow - fToFormula.RowIndex);
                    builder.Append(']');
                }

                builder.Append('C');
                if (mac.Active)
                {
                    builder.Append(mac.StartColumn2 + 1);
                }
                else
                {
                    builder.Append('[');
                    builder.Append(mac.StartColumn2 - fToFormula.ColumnIndex);
                    builder.Append(']');
                }

                if (mac.Dirty || mac.StartRow != mac.EndRow || mac.StartColumn2 != mac.EndColumn)
                {
                    builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1154));
                    if (mac.Editable)
                    {
                        builder.Append(mac.EndRow + 1);
                    }
                    else
                    {
                        builder.Append('[');
                        builder.Append(mac.EndRow - fToFormula.RowIndex);
                        builder.Append(']');
                    }

                    builder.Append('C');
                    if (mac.Expandable)
                    {
                        builder.Append(mac.EndColumn + 1);
                    }
                    else
                    {
                        builder.Append('[');
                        builder.Append(mac.EndColumn - fToFormula.ColumnIndex);
                        builder.Append(']');
                    }
                }
                return;
            }
        }

        // The A1 form places '$' before the start column when Active is set, before the start row
        // when Visible is set, and uses Expandable and Editable for the end corner. A one-cell
        // range at row 0 with Active and Visible set is written as '$', then the text of
        // DateConverter.avfu for the column, then "$1".
        if (mac.Active)
        {
            builder.Append('$');
        }
        builder.Append(DateConverter.avfu(mac.StartColumn2));
        if (mac.Visible)
        {
            builder.Append('$');
        }
        builder.Append(mac.StartRow + 1);

        if (mac.Dirty || mac.StartRow != mac.EndRow || mac.StartColumn2 != mac.EndColumn)
        {
            builder.Append(':');
            if (mac.Expandable)
            {
                builder.Append('$');
            }
            builder.Append(DateConverter.avfu(mac.EndColumn));
            if (mac.Editable)
            {
                builder.Append('$');
            }
            builder.Append(mac.EndRow + 1);
        }
    }

    #endregion
}
