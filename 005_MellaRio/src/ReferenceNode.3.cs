/*
 * Resolves a cell or range reference in a formula to values and writes it back out as reference
 * text. GetSheetEntry picks the sheet entry that Resolve, ResolveOffset, Normalize and Evaluate
 * all use, and ReadCell then reads from the current sheet, another sheet of the same book, or
 * another book. Evaluate caches range values in the context, keyed by the builder and the sheet
 * entry. The cursor field holds the cell being evaluated: Resolve clears it while storing a result
 * and restores it afterward. AppendReference writes either A1 or R1C1 text, depending on the
 * context.
 */
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class ReferenceNode : ExpressionBase
{
  /// <summary>
  /// Holds the row and column bounds, the absolute flags and the optional sheet entry that every
  /// method reads.
  /// </summary>
  private ExpressionBuilder builder;
  /// <summary>
  /// Cell whose value Resolve computes and stores back; when it is null, Resolve uses the context's
  /// current row and column instead.
  /// </summary>
  private EvaluationContext cursor;

  public ReferenceNode(ExpressionBuilder builder)
  {
    this.builder = builder;
  }

  public ExpressionBuilder Owner => this.builder;

  /// <summary>
  /// True only when a sheet entry survives GetSheetEntry and points to a book other than the
  /// context's own.
  /// </summary>
  internal bool IsMismatched(FormulaContext2 context)
  {
    CellEntry3 entry = this.GetSheetEntry(context);
    return entry != null && entry.BookIndex != context.BookIndex();
  }

  public override OperandKind DataType => OperandKind.Reference;

  public override object Target => (object) this.builder;

  public override CalcOptions GetMode(FormulaContext2 context) => CalcOptions.Reference;

  public override byte NullIndex => byte.MaxValue;

  public override EvaluationContext Cursor => this.cursor;

  public override bool SetCursor(EvaluationContext cursor)
  {
    this.cursor = cursor;
    return true;
  }

  /// <summary>
  /// A reference that spans several sheets gives a Reference error here, because only one cell can
  /// be chosen. A cursor that needs no recalculation returns its stored value without reading the
  /// range.
  /// </summary>
  public override IExpression Resolve(FormulaContext2 context)
  {
    CellEntry3 entry = this.GetSheetEntry(context);
    if (entry != null && entry.FirstSheet != entry.LastSheet)
      return FormulaError.Reference;
    if (this.cursor == null)
      return this.ResolveClamped(context, entry, context.CurrentRow, (int) context.CurrentColumn, true);
    if (!this.cursor.NeedsCalculation(context))
      return this.cursor.GetValue(context);
    // The cursor lives on another sheet and no sheet entry was given, so an entry is built for the
    // cursor's own sheet. Otherwise ReadCell would read the cell from the context's current sheet.
    if (entry == null && (object) this.cursor.Row().Sheet() != (object) context.CurrentSheet)
    {
      int sheetIndex = this.cursor.Row().Sheet().Index();
      entry = context.GetSheetEntry(sheetIndex, sheetIndex);
    }
    IExpression result = this.ResolveClamped(context, entry, this.cursor.RowIndex(), this.cursor.ColumnIndex(), true);
    // The cursor is null while SetValue runs, so any Resolve reached during that call takes the
    // context-row path instead of the cursor path; the cursor is put back afterward.
    EvaluationContext current = this.cursor;
    this.cursor = (EvaluationContext) null;
    current.SetValue(result, context, true);
    this.cursor = current;
    return result;
  }

  /// <summary>
  /// The offsets are relative to the top-left corner, and the cell is visited without forced
  /// evaluation. For example, rowOffset 1 with FirstRow 4 reads row 5.
  /// </summary>
  public override IExpression ResolveOffset(int rowOffset, int columnOffset, FormulaContext2 context) => this.ReadCell(context, this.GetSheetEntry(context), rowOffset + this.builder.FirstRow(), columnOffset + this.builder.FirstColumn(), false);

  /// <summary>
  /// Intersects the range with the given row and column. A single-cell range always yields its own
  /// cell. A one-row range keeps the caller's column, e.g. columns 1..4 with column 3 reads
  /// (FirstRow, 3), and column 6 gives a Value error. A one-column range keeps the caller's row in
  /// the same way. A rectangle needs both the row and the column inside it.
  /// </summary>
  private IExpression ResolveClamped(FormulaContext2 context, CellEntry3 entry, int row, int column, bool evaluate)
  {
    if (this.builder.FirstRow() == this.builder.LastRow())
    {
      if (this.builder.FirstColumn() == this.builder.LastColumn())
      {
        row = this.builder.FirstRow();
        column = this.builder.FirstColumn();
      }
      else
      {
        if (this.builder.FirstColumn() > column || this.builder.LastColumn() < column)
          return FormulaError.Value;
        row = this.builder.FirstRow();
      }
    }
    else
    {
      if (this.builder.FirstRow() > row || this.builder.LastRow() < row)
        return FormulaError.Value;
      if (this.builder.FirstColumn() == this.builder.LastColumn())
        column = this.builder.FirstColumn();
      else if (this.builder.FirstColumn() > column || this.builder.LastColumn() < column)
        return FormulaError.Value;
    }
    return this.ReadCell(context, entry, row, column, evaluate);
  }

  /// <summary>
  /// The evaluate flag chooses EvaluateCell, which may recalculate the cell, or a plain VisitNode.
  /// </summary>
  private IExpression ReadCell(FormulaContext2 context, CellEntry3 entry, int row, int column, bool evaluate)
  {
    if (entry == null)
    {
      EvaluationContext cell = context.CurrentSheet.Cells().GetCell(row, column);
      return !evaluate ? FormulaEvaluator.VisitNode(cell, context) : this.EvaluateCell(cell, context);
    }
    // A cell in another book is read through RangeValueReader rather than through a cell object.
    if (entry.BookIndex != context.BookIndex())
      return FormulaEvaluator.FromObject(RangeValueReader.GetRecordValue(context.Sheets(), (int) entry.BookIndex, (int) entry.FirstSheet, row, column), context);
    // A sheet index past the end of the book's sheets gives a Reference error instead of a failed
    // lookup.
    if (entry.FirstSheet >= context.Sheets().Count)
      return FormulaError.Reference;
    EvaluationContext sheetCell = context.Sheets().GetSheet((int) entry.FirstSheet).Cells().GetCell(row, column);
    return !evaluate ? FormulaEvaluator.VisitNode(sheetCell, context) : this.EvaluateCell(sheetCell, context);
  }

  /// <summary>
  /// A missing cell yields null. A formula cell is recalculated first, but only when the context
  /// allows recalculation and the cell reports that it needs it.
  /// </summary>
  private IExpression EvaluateCell(EvaluationContext cell, FormulaContext2 context)
  {
    if (cell == null)
      return (IExpression) null;
    if (cell.HasFormula() && context.Recalculate && cell.NeedsCalculation(context))
      FormulaEvaluator.ApplyNode(cell, context);
    return cell.GetValue(context);
  }

  private CellEntry3 GetSheetEntry(FormulaContext2 context)
  {
    CellEntry3 entry = this.builder.SheetEntry();
    // When both sheet indexes equal 65534 and that book's Kind is Internal, the entry is dropped,
    // so callers treat the reference as one on the current sheet.
    if (entry != null && entry.FirstSheet == 65534 && entry.LastSheet == 65534 && context.Sheets().Books().GetBook((int) entry.BookIndex).Kind() == ValueKind2.Internal)
      entry = (CellEntry3) null;
    return entry;
  }

  /// <summary>
  /// Only same-book entries are checked; an entry pointing to another book never counts as beyond
  /// the end.
  /// </summary>
  internal bool IsBeyondEnd(CellEntry3 entry, FormulaContext2 context) => entry != null && entry.BookIndex == context.BookIndex() && entry.FirstSheet >= context.Sheets().Count;

  public override IExpression Normalize(FormulaContext2 context)
  {
    if (this.IsBeyondEnd(this.GetSheetEntry(context), context))
      return FormulaError.Reference;
    return (IExpression) this;
  }

  public override IOperandValue Evaluate(FormulaContext2 context, CalcOptions options)
  {
    CellEntry3 entry = this.GetSheetEntry(context);
    if (this.IsBeyondEnd(entry, context))
      return (IOperandValue) new ExpressionResult((IExpression) FormulaError.Reference);
    // When a reference is requested, the builder is returned as is unless GetSheetEntry dropped
    // its entry. In that case a copy without the entry is returned, so the original builder is
    // left unchanged.
    if (options == CalcOptions.Reference)
    {
      ExpressionBuilder reference = this.builder;
      if ((object) entry != (object) this.builder.SheetEntry())
      {
        reference = new ExpressionBuilder(this.builder);
        reference.SetSheetEntry(entry);
      }
      return (IOperandValue) new ErrorValue3(reference);
    }
    // A single cell is visited directly and never cached, and the result keeps the Reference kind.
    if (this.builder.IsSingleCell())
    {
      IExpression value;
      if (entry == null || (object) entry == (object) context.ActiveSheetEntry)
        value = FormulaEvaluator.VisitNode(context.CurrentSheet.Cells().GetCell(this.builder.FirstRow(), this.builder.FirstColumn()), context);
      else if (entry.BookIndex != context.BookIndex())
        value = FormulaEvaluator.FromObject(RangeValueReader.GetRecordValue(context.Sheets(), (int) entry.BookIndex, (int) entry.FirstSheet, this.builder.FirstRow(), this.builder.FirstColumn()), context);
      else
        value = FormulaEvaluator.VisitNode(context.Sheets().GetSheet((int) entry.FirstSheet).Cells().GetCell(this.builder.FirstRow(), this.builder.FirstColumn()), context);
      return (IOperandValue) new ExpressionResult(value, OperandKind.Reference);
    }
    // From here on, a missing entry stands for the active sheet, so the cache key is the same for
    // both forms.
    if (entry == null)
      entry = context.ActiveSheetEntry;
    IOperandValue cached = context.GetCachedValue(this.builder, entry);
    if (cached != null)
      return cached;
    if ((object) entry == (object) context.ActiveSheetEntry)
    {
      cached = this.CreateRangeValue(context, context.CurrentSheet.Cells());
      context.SetCachedValue(this.builder, entry, cached);
      return cached;
    }
    if (entry.BookIndex != context.BookIndex())
    {
      // A range in another book is returned as a DeferredValue, and null is stored under its key
      // instead of the value itself.
      cached = (IOperandValue) new DeferredValue(context, this.builder);
      context.SetCachedValue(this.builder, entry, (IOperandValue) null);
      return cached;
    }
    ReadContext sheets = context.Sheets();
    if (entry.FirstSheet == entry.LastSheet)
    {
      cached = this.CreateRangeValue(context, sheets.GetSheet((int) entry.FirstSheet).Cells());
    }
    else
    {
      // A range over several sheets builds one value per sheet. For example, sheets 2..4 give
      // three values, for sheets 2, 3 and 4.
      IOperandValue[] values = new IOperandValue[entry.LastSheet - entry.FirstSheet + 1];
      for (int index = 0; index < values.Length; ++index)
        values[index] = this.CreateRangeValue(context, sheets.GetSheet(entry.FirstSheet + index).Cells());
      cached = (IOperandValue) new SheetRangeSet(values, this.builder.RowCount(), this.builder.ColumnCount());
    }
    context.SetCachedValue(this.builder, entry, cached);
    return cached;
  }

  /// <summary>
  /// A range of several rows is read through RangeIterator. A one-row range reads a single CellRow;
  /// if that row does not exist, an EmptyValue with ColumnCount entries is used instead.
  /// </summary>
  private IOperandValue CreateRangeValue(FormulaContext2 context, Workbook2 cells)
  {
    if (this.builder.RowCount() != 1)
      return (IOperandValue) new RangeIterator(context, cells, this.builder.FirstRow(), this.builder.FirstColumn(), this.builder.LastRow(), this.builder.LastColumn());
    CellRow row = cells.GetRow(this.builder.FirstRow());
    return row == null ? (IOperandValue) new EmptyValue((IExpression[]) null, false, 0, this.builder.ColumnCount(), 0, 1, OperandKind.Reference) : (IOperandValue) new ReferenceValue(context, row, this.builder.FirstColumn(), this.builder.LastColumn());
  }

  public override void AppendReference(StringBuilder output, FormulaContext2 context)
  {
    int textKey = 18;
    if (this.builder.SheetEntry() != null)
    {
      if (context == null)
        RecordWriter2.WriteSheetPrefix(this.builder.SheetEntry(), output);
      else
        RecordWriter2.WriteSheetPrefix(context, this.builder.SheetEntry(), output);
      output.Append('!');
    }
    // Whole rows means the range covers column 0 through the context's MaxColumn and both column
    // ends share the same absolute flag. A null context rules out both the whole-row and the
    // whole-column forms.
    bool wholeRows = context != null && this.builder.FirstColumn() == 0 && this.builder.IsFirstColumnAbsolute() == this.builder.IsLastColumnAbsolute() && this.builder.LastColumn() == context.MaxColumn();
    bool wholeColumns = context != null && !wholeRows && this.builder.FirstRow() == 0 && this.builder.IsFirstRowAbsolute() == this.builder.IsLastRowAbsolute() && this.builder.LastRow() == context.MaxRow();
    // Whole rows have a short form only in A1 style. For example, zero-based rows 2..4 are written
    // as 3:5, and $3:5 when the first row is absolute. In R1C1 style the code falls through to the
    // full R..C.. form, because wholeColumns was computed as false.
    if (wholeRows && context.IsA1Style)
    {
      if (this.builder.IsFirstRowAbsolute())
        output.Append('$');
      output.Append(this.builder.FirstRow() + 1);
      output.Append(':');
      if (this.builder.IsLastRowAbsolute())
        output.Append('$');
      output.Append(this.builder.LastRow() + 1);
      return;
    }
    if (wholeColumns)
    {
      if (context.IsA1Style)
      {
        if (this.builder.IsFirstColumnAbsolute())
          output.Append('$');
        output.Append(DateConverter.ToColumnLetters(this.builder.FirstColumn()));
        output.Append(':');
        if (this.builder.IsLastColumnAbsolute())
          output.Append('$');
        output.Append(DateConverter.ToColumnLetters(this.builder.LastColumn()));
      }
      else
      {
        output.Append('C');
        if (this.builder.IsFirstColumnAbsolute())
        {
          output.Append(this.builder.FirstColumn() + 1);
        }
        else
        {
          output.Append('[');
          // Relative columns are written as an offset from the current column. For example, column
          // 5 seen from column 2 is written as [3].
          output.Append(this.builder.FirstColumn() - context.CurrentColumn);
          output.Append(']');
        }
        output.Append(RecordTableEnumerator.Decode("", textKey));
        if (this.builder.IsLastColumnAbsolute())
        {
          output.Append(this.builder.LastColumn() + 1);
        }
        else
        {
          output.Append('[');
          output.Append(this.builder.LastColumn() - context.CurrentColumn);
          output.Append(']');
        }
      }
      return;
    }
    // R1C1 form: absolute parts are written one-based, and relative parts as a bracketed offset
    // from the current row or column.
    if (context != null && !context.IsA1Style)
    {
      output.Append('R');
      if (this.builder.IsFirstRowAbsolute())
      {
        output.Append(this.builder.FirstRow() + 1);
      }
      else
      {
        output.Append('[');
        output.Append(this.builder.FirstRow() - context.CurrentRow);
        output.Append(']');
      }
      output.Append('C');
      if (this.builder.IsFirstColumnAbsolute())
      {
        output.Append(this.builder.FirstColumn() + 1);
      }
      else
      {
        output.Append('[');
        output.Append(this.builder.FirstColumn() - context.CurrentColumn);
        output.Append(']');
      }
      // A single cell that is not flagged as an area stops after its first corner. Otherwise the
      // second corner follows.
      if (!this.builder.IsArea() && this.builder.FirstRow() == this.builder.LastRow() && this.builder.FirstColumn() == this.builder.LastColumn())
        return;
      output.Append(RecordTableEnumerator.Decode("", textKey));
      if (this.builder.IsLastRowAbsolute())
      {
        output.Append(this.builder.LastRow() + 1);
      }
      else
      {
        output.Append('[');
        output.Append(this.builder.LastRow() - context.CurrentRow);
        output.Append(']');
      }
      output.Append('C');
      if (this.builder.IsLastColumnAbsolute())
      {
        output.Append(this.builder.LastColumn() + 1);
      }
      else
      {
        output.Append('[');
        output.Append(this.builder.LastColumn() - context.CurrentColumn);
        output.Append(']');
      }
      return;
    }
    // A1 form: the column letters come before the one-based row, and $ marks an absolute part. For
    // example, FirstRow 9 is written as row 10.
    if (this.builder.IsFirstColumnAbsolute())
      output.Append('$');
    output.Append(DateConverter.ToColumnLetters(this.builder.FirstColumn()));
    if (this.builder.IsFirstRowAbsolute())
      output.Append('$');
    output.Append(this.builder.FirstRow() + 1);
    if (!this.builder.IsArea() && this.builder.FirstRow() == this.builder.LastRow() && this.builder.FirstColumn() == this.builder.LastColumn())
      return;
    output.Append(':');
    if (this.builder.IsLastColumnAbsolute())
      output.Append('$');
    output.Append(DateConverter.ToColumnLetters(this.builder.LastColumn()));
    if (this.builder.IsLastRowAbsolute())
      output.Append('$');
    output.Append(this.builder.LastRow() + 1);
  }
}
