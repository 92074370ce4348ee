/*
 * Keeps a cell's list of dependent child cells and turns the cell's stored formula bytes into
 * written records. WriteRecord builds a fresh CellContext2 and hands it to SaveItem. SaveItem
 * parses the cell's own formula, or reuses a shared formula from an owner cell and offsets it to
 * this cell, or passes span cells to ReadItem. ReadItem binds one range-wide formula and writes
 * every cell of that range. Parsed formulas move between cells through region entries cached on
 * the context under PackKey keys. TryWriteRecord evaluates the formula through a CalcEngine2 and
 * stores the result.
 */
using System;
using System.Collections;
using System.Text;

/// <summary>
/// Cell of a record table with its stored formula data and dependent cells
/// </summary>
internal partial class CellValue8
{
    #region Fields
    /// <summary>
    /// Row of the cell
    /// </summary>
    private int row;

    /// <summary>
    /// Column of the cell
    /// </summary>
    private short column;

    /// <summary>
    /// Grid holding the cell
    /// </summary>
    private CellGrid Workbook;

    /// <summary>
    /// Bound formula data of the cell
    /// </summary>
    internal object DataSource;

    /// <summary>
    /// Referenced child cells
    /// </summary>
    internal ArrayList Children;
    #endregion
    #region Methods_Public
    /// <summary>
    /// Enumerates the child cells
    /// </summary>
    /// <returns>Enumerator</returns>
    public IEnumerator Enumerate()
    {
        // Returns null rather than an empty enumerator until a child has been added, so callers
        // must check for null.
        return Children == null ? null : Children.GetEnumerator();
    }
    /// <summary>
    /// Adds a dependent child cell when dependency tracking is enabled
    /// </summary>
    /// <param name="enumerator">New child cell</param>
    internal void AddChild(CellValue8 enumerator)
    {
        if (enumerator == null)
        {
            return;
        }
        // With tracking off no list is ever built, so Children stays null and Enumerate keeps
        // returning null.
        if (!Workbook.GetWorksheet().GetWorkbook().GetOptions().TrackDependencies())
        {
            return;
        }
        // A cell is never recorded as its own child.
        if (enumerator == this)
        {
            return;
        }
        if (Children == null)
        {
            Children = new ArrayList();
        }
        // Contains scans the whole list, so each add costs time linear in the children held, but
        // it keeps the list free of duplicates.
        if (Children.Contains(enumerator))
        {
            return;
        }
        Children.Add(enumerator);
    }
    /// <summary>
    /// Removes a child cell
    /// </summary>
    /// <param name="enumerator">Child cell</param>
    internal void RemoveChild(CellValue8 enumerator)
    {

        // Removing from a cell that never had children does nothing, and ArrayList.Remove also
        // ignores an element that is absent.
        if (Children == null)
        {
            return;
        }
        Children.Remove(enumerator);
    }
    /// <summary>
    /// Removes all child cells
    /// </summary>
    internal void ClearChildren()
    {
        // Clear keeps the list object, so afterwards Enumerate returns an empty enumerator instead
        // of null.
        if (Children != null)
        {
            Children.Clear();
        }
    }
    /// <summary>
    /// Writes the record of the cell
    /// </summary>
    /// <param name="skipFirstValue"></param>
    internal void WriteRecord(bool skipFirstValue, CellContext tag, bool forced)
    {
        // Each call builds a new context for the cell's workbook. The forced flag goes to
        // IsVisible and skipFirstValue goes to IsDirty, which ReadItem checks to decide whether a
        // re-entered owner throws or is only logged.
        CellContext2 instruction = new CellContext2(Workbook2);
        instruction.IsVisible = forced;
        instruction.SetCurrentStyle(tag);
        instruction.IsDirty = skipFirstValue;
        // Resetting to state 0 first matters because ReadItem's write loop only writes cells whose
        // state is 0.
        SetState(0);
        SaveItem(instruction);
    }
    /// <summary>
    /// Parses the stored formula data of the cell and writes its record
    /// </summary>
    /// <param name="instruction"></param>
    internal void SaveItem(CellContext2 instruction)
    {
        // Span cells go through ReadItem with inptSegment true, which writes records for the whole
        // range in one pass.
        if (HasSpan())
        {
            ReadItem(instruction, true);
            return;
        }
        Attach(instruction);
        ExpressionParser parser = new ExpressionParser(instruction);
        byte[] data = ((CellBinding)DataSource).Data;
        // The data is first tried as a complete formula; if that yields a result it is written and
        // none of the reference handling below runs.
        Expression formula = parser.Parse(data, 0, -1, true);
        if (formula != null)
        {
            WriteRecord(formula, instruction, false);
            return;
        }
        // Otherwise the data is reread raw and must consist of exactly one reference to the cell
        // that owns a shared formula.
        ByteReader reader = parser.CreateReader();
        reader.Load(data, 0, -1);
        // Empty data marks the cell with state 2 and writes nothing.
        if (!reader.HasMore())
        {
            SetState(2);
            return;
        }
        // Only a leading type byte of 1 is handled; any other value is logged with the cell
        // description and the cell gets state 2.
        byte type = data[reader.GetPosition()];
        if (type != 1)
        {
            if (ExceptionHelper.IsLogging())
            {
                ExceptionHelper.LogMessage(AppendDescription(null, this).Append("").Append(type).Append(']').ToString());
            }
            SetState(2);
            return;
        }
        CellRange12 reference = reader.ReadReference(instruction);
        // The reference must use up the whole data; trailing bytes lead to state 2.
        if (reader.HasMore())
        {
            if (ExceptionHelper.IsLogging())
            {
                ExceptionHelper.LogMessage(AppendDescription(null, this).Append("").ToString());
            }
            SetState(2);
            return;
        }
        // The key combines the context Index with the owner's start row and column, so every cell
        // pointing at the same owner finds the same cached entry.
        object key = instruction.PackKey(instruction.Index, reference.StartRow(), reference.StartColumn2());
        RegionFormula entry = (RegionFormula)instruction.GetRegionEntry(key);
        if (entry != null)
        {
            formula = entry.Expression;
            // The cached expression is shifted from the position it was last adjusted for and is
            // mutated in place. For example, if it was last used at row 10, column 3 and this cell
            // is at row 12, column 5, Offset(2, 2) is applied. The entry then records 12, 5, so
            // the next cell shifts relative to this one.
            formula.Offset(row - entry.Row, column - entry.Column);
            entry.Row = row;
            entry.Column = column;
            WriteRecord(formula, instruction, false);
            return;
        }
        CellValue8 owner = Workbook.GetCell(reference.StartRow(), reference.StartColumn2());
        // The owner must exist and be either this cell or a cell carrying a formula; otherwise the
        // reference cannot be resolved.
        if (owner == null || (owner != this && !owner.HasFormula()))
        {
            if (ExceptionHelper.IsLogging())
            {
                ExceptionHelper.LogMessage(AppendDescription(null, this).Append("").ToString());
            }
            SetState(2);
            return;
        }
        // The owner's buffer supplies both the shared formula bytes and the range they cover.
        BlobBuffer buffer = owner.GetBuffer();
        if (buffer == null)
        {
            if (ExceptionHelper.IsLogging())
            {
                ExceptionHelper.LogMessage(AppendDescription(null, this).Append("").ToString());
            }
            SetState(2);
            return;
        }
        formula = parser.Parse(buffer.GetBytes(), 0, -1, true);
        // Only ranges larger than one cell are cached; a single-cell range is parsed and written
        // without an entry.
        if (buffer.GetRange().LastRow > buffer.GetRange().FirstRow ||
            buffer.GetRange().LastColumn > buffer.GetRange().FirstColumn)
        {
            entry = new RegionFormula(buffer.GetRange(), formula);
            instruction.AddRegionEntry(key, entry);
        }
        WriteRecord(formula, instruction, false);
    }
    /// <summary>
    /// Resolves the formula shared by the cell range the cell belongs to
    /// </summary>
    /// <param name="instruction"></param>
    /// <param name="inptSegment">Writes the records of all cells of the range</param>
    private CellRange2 ReadItem(CellContext2 instruction, bool inptSegment)
    {
        Attach(instruction);
        ExpressionParser parser = new ExpressionParser(instruction);
        ByteReader reader = parser.CreateReader();
        byte[] data = ((CellBinding)DataSource).Data;
        reader.Load(data, 0, -1);
        // Unlike SaveItem, this path reads the data directly as a reference, with no type byte or
        // trailing byte checks.
        CellRange12 reference = reader.ReadReference(instruction);
        CellValue8 cell = Workbook.GetCell(reference.StartRow(), reference.StartColumn2());
        // A missing owner, or one without a formula, gives this cell state 2 and a null result.
        if (cell == null || !cell.HasFormula())
        {
            SetState(2);
            return null;
        }
        CellGrid grid = Workbook;
        // The owner's position and the range size are stored on the context: Level holds the row
        // count and Flags the column count. Rows 4 to 6 with columns 2 to 3 give Level 3 and Flags
        // 2.
        instruction.RowIndex = reference.StartRow();
        instruction.ColumnIndex = (short)reference.StartColumn2();
        BlobBuffer buffer = cell.GetBuffer();
        CellRange4 range = buffer.GetRange();
        int firstRow = range.FirstRow;
        int firstColumn = range.FirstColumn;
        instruction.Level = range.LastRow - firstRow + 1;
        instruction.Flags = (short)(range.LastColumn - firstColumn + 1);
        // These key arguments are packed in a different order from the key in SaveItem.
        object key = instruction.PackKey(instruction.RowIndex, instruction.ColumnIndex, instruction.Index);
        RegionEntry entry = instruction.GetRegionEntry(key);
        BindResult bound = null;
        // The formula is parsed and bound only when no entry is cached for this key.
        if (entry == null)
        {
            Expression formula = parser.Parse(buffer.GetBytes(), 0, -1, true);
            int state = cell.GetState();
            // State 1 is set on the owner only while it is being bound (see below), so finding it
            // here means the owner was re-entered. Without IsDirty this throws; with IsDirty it is
            // logged and treated like state 2, which is itself only logged.
            switch (state)
            {
                case 1:
                    if (!instruction.IsDirty)
                    {
                        throw new RecordException(ErrorCode.InvalidFormula,
                            string.Concat(DescribeItem(cell), cell == this ? "" : string.Concat("", ToAddress())));
                    }
                    ExceptionHelper.LogMessage(DescribeItem(cell));
                    state = 2;
                    break;
                case 2:
                    ExceptionHelper.LogMessage(string.Concat("", DescribeItem(cell),
                        cell == this ? "" : string.Concat("", ToAddress())));
                    break;
            }
            // When parsing fails or the state ends at 2, every cell of the range is given state 2
            // and nothing is written.
            if (formula == null || state == 2)
            {
                for (int eachRow = 0; eachRow < instruction.Level; ++eachRow)
                {
                    CellInfo4 line = grid.GetRows().GetRow(firstRow + eachRow);
                    for (int index = 0; index < instruction.Flags; ++index)
                    {
                        line.GetCell(firstColumn + index).SetState(2);
                    }
                }
                return null;
            }
            // The owner is pushed and held at state 1 while its formula is bound, then reset to 0
            // and popped; this is what lets the check above detect re-entry.
            instruction.PushRecord(cell);
            cell.SetState(1);
            bound = formula.Bind(instruction, ElementDescriptor.Array);
            // While the result is a reference and the formula is not a value, the first element is
            // simplified and rebound as a value. The loop stops when there is no inner expression
            // or it is the same formula. A null simplification leaves a wrapper around null.
            while (bound.IsReference() && formula.Classify(instruction) != ElementDescriptor.Value)
            {
                Expression inner = bound.GetExpression(0, 0);
                if (inner == null || inner == formula)
                {
                    break;
                }
                formula = inner.Simplify(instruction);
                if (formula == null)
                {
                    bound = new ExpressionWrapper(null);
                    break;
                }
                bound = formula.Bind(instruction, ElementDescriptor.Value);
            }
            cell.SetState(0);
            instruction.PopRecord();
            // Reference-like results are cached as a CellRange2 unless this call writes a
            // single-cell range itself; any other kind forces the range to be written now.
            switch (bound.GetKind())
            {
                case ValueKind.Reference:
                case ValueKind.Area:
                case ValueKind.Name:
                    if (!inptSegment || instruction.Level > 1 || instruction.Flags > 1)
                    {
                        entry = new CellRange2(range, bound);
                        instruction.AddRegionEntry(key, entry);
                    }
                    break;
                default:
                    inptSegment = true;
                    break;
            }
        }
        // Each cell of the range still at state 0 gets the bound result resolved at its own row
        // and column offset. The cached entry is then dropped because the whole range has been
        // written.
        if (inptSegment)
        {
            for (int eachRow = 0; eachRow < instruction.Level; ++eachRow)
            {
                CellInfo4 line = grid.GetRows().GetRow(firstRow + eachRow);
                for (int index = 0; index < instruction.Flags; ++index)
                {
                    CellValue8 item = line.GetCell(firstColumn + index);
                    if (item.GetState() == 0)
                    {
                        item.WriteRecord(ResolveCell(bound, instruction, eachRow, index), instruction, false);
                    }
                }
            }
            if (entry != null)
            {
                instruction.RemoveRegionEntry(key);
            }
            return null;
        }
        // This is reached only when the range is not being written here, and on every path leading
        // here entry is non-null.
        return (CellRange2)entry;
    }
    /// <summary>
    /// Describes the cell with its sheet name and address
    /// </summary>
    private string DescribeItem(CellValue8 item)
    {
        return AppendDescription(new StringBuilder().Append(""), item).ToString();
    }
    private StringBuilder AppendDescription(StringBuilder builder, CellValue8 item)
    {
        // A null builder starts a new one, which lets the log calls in SaveItem chain further
        // Append calls onto the result.
        if (builder == null)
        {
            builder = new StringBuilder();
        }
        builder.Append(item.Workbook.GetContext().GetName()).Append("").Append(item.ToAddress());
        return builder;
    }
    /// <summary>
    /// Builds the expression of one cell of a bound range
    /// </summary>
    private Expression ResolveCell(BindResult bound, CellContext2 instruction, int rowOffset, int colOffset)
    {
        // The expression for the cell at the given offsets is built from the bound result. While
        // it is not a value it is simplified and rebound. The method returns null if
        // simplification fails, and returns the formula unchanged once rebinding gives back a
        // reference to itself.
        Expression formula = CellFactory.CreateExpression(bound, instruction, ElementDescriptor.Value, rowOffset, colOffset);
        while (formula != null && formula.Classify(instruction) != ElementDescriptor.Value)
        {
            formula = formula.Simplify(instruction);
            if (formula == null)
            {
                return null;
            }
            bound = formula.Bind(instruction, ElementDescriptor.Value);
            if (bound.IsReference() && bound.GetExpression(0, 0) == formula)
            {
                return formula;
            }
            formula = CellFactory.CreateExpression(bound, instruction, ElementDescriptor.Value, rowOffset, colOffset);
        }
        return formula;
    }
    /// <summary>
    /// Evaluates the formula of the cell and stores the result
    /// </summary>
    internal void TryWriteRecord(bool forced, CellContext tag)
    {
        // Cells without a formula are skipped and no engine is created.
        if (!HasFormula())
        {
            return;
        }
        try
        {
            // A new engine is created for each call, receiving forced and tag, and the loaded
            // result is stored through ApplyValue.
            CalcEngine2 renderer = new CalcEngine2(Workbook.GetWorksheet().GetWorkbook());
            renderer.Persist(forced, tag);
            renderer.Session(PageData.Cell);
            object value = renderer.Load(this);
            ApplyValue(value, 2);
        }
        catch (Exception ex)
        {
            // With forced set, any failure is swallowed and no value is stored from this call.
            // Otherwise it becomes a RecordException carrying the message, the address and the
            // sheet name.
            if (!forced)
            {
                throw new RecordException(ErrorCode.InvalidFormula, string.Concat(
                    ExceptionHelper.GetMessage(ex), "", ToAddress(), "", Workbook.GetContext().GetName()));
            }
        }
    }

    #endregion
    #region Properties
    /// <summary>
    /// Cells depending on this cell
    /// </summary>
    internal ArrayList Elements
    {
        // Looked up in the workbook's dependency map by sheet context, row and column on every
        // access; it is separate from Children, which this cell holds itself.
        get { return Workbook.GetWorksheet().GetWorkbook().DependencyMap.GetDependents(Workbook.GetContext(), row, column); }
    }
    /// <summary>
    /// Grid holding the cell
    /// </summary>
    internal CellGrid Sheet
    {
        get { return Workbook; }
    }
    /// <summary>
    /// Context of the workbook holding the cell
    /// </summary>
    public WorkbookContext Workbook2
    {
        // This is the same context that WriteRecord passes to each new CellContext2.
        get { return Workbook.GetContext(); }
    }
    #endregion
}
