/*
 * Holds one worksheet cell: its row and column, its value, an index into the workbook's style
 * list, and the code that reads, writes, formats, copies, shifts and calculates that value. The
 * value field holds a boxed number or bool, a plain string, a SharedStringValue or FormulaCell
 * text holder, or a CellFormula that pairs formula bytes with a cached result in object_0. Most
 * value setters start with ClearContent, which releases text-table entries and formula dependency
 * bookkeeping tied to the old value before the new one is stored. CalculateCell and EvaluateOrSkip
 * turn the formula bytes into an IGridRange tree, evaluate it under a per-formula state byte, and
 * store the outcome through StoreCalculatedValue. That byte is 0 before a calculation, 1 while the
 * cell's own tree is being evaluated, and 2 once a result or a failure has been stored; seeing 1
 * again during evaluation is reported as a circular reference.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

internal class Cell
{
    /// <summary>
    /// Zero-based row index; the neighbor-border code treats 0 and 1048575 as the top and bottom
    /// edges and never looks past them.
    /// </summary>
    private int row;
    /// <summary>
    /// Column index, stored as a short; the neighbor-border code treats 0 and 16383 as the left and
    /// right edges.
    /// </summary>
    private short column;
    private Worksheet3 worksheet;
    /// <summary>
    /// Holds the boxed number or bool, a string, a SharedStringValue or FormulaCell holder, or a
    /// CellFormula whose object_0 is the cached result; null means the cell has no content.
    /// </summary>
    internal object cellValue;
    internal RuleResult calcContext;
    /// <summary>
    /// Created lazily by AddDependent, so it is null until the first dependent is recorded; it
    /// never holds this cell itself or the same cell twice.
    /// </summary>
    internal ArrayList dependents;
    /// <summary>
    /// Set by GetFormattedText from the range MergeCollection reports for this cell, and otherwise
    /// only read and written through the accessor pair below.
    /// </summary>
    private LineMetrics? sharedFormulaRef;
    private bool dirtyFlag;
    /// <summary>
    /// Keeps the exact text passed to SetFormulaSource; GetSourceText returns it in preference to
    /// regenerated formula text.
    /// </summary>
    private string formulaSource;
    internal LineMetrics? GetSharedFormulaRef()
    {
        return sharedFormulaRef;
    }
    internal void SetSharedFormulaRef(LineMetrics? value)
    {
        sharedFormulaRef = value;
    }
    public void SetDirtyFlag(bool value)
    {
        dirtyFlag = value;
    }
    public bool GetDirtyFlag()
    {
        return dirtyFlag;
    }
    /// <summary>
    /// Returns null rather than an empty enumerator when no dependent was ever added, so every
    /// caller must test for null before iterating, as ClearContent does.
    /// </summary>
    public IEnumerator GetDependentsEnumerator()
    {
        if (dependents == null)
        {
            return null;
        }
        return dependents.GetEnumerator();
    }
    /// <summary>
    /// Records that cell depends on this one, but only while the workbook setting reached through
    /// method_34().method_2().Locked() is true; otherwise the call does nothing.
    /// </summary>
    internal void AddDependent(Cell cell)
    {
        if (cell != null && worksheet.Workbook().method_34().method_2().Locked())
        {
            // A cell is never recorded as its own dependent, so walking the list cannot loop back
            // to this cell directly.
            if (cell == this)
            {
                return;
            }
            if (dependents == null)
            {
                dependents = new ArrayList();
            }
            // ArrayList.Contains is a linear scan, so each add costs time in proportion to the
            // list length; this keeps entries unique.
            if (dependents.Contains(cell))
            {
                return;
            }
            dependents.Add(cell);
        }
    }
    /// <summary>
    /// Does nothing when the list was never created; removing a cell that is not in the list also
    /// leaves it unchanged.
    /// </summary>
    internal void RemoveDependent(Cell cell)
    {
        if (dependents != null)
        {
            dependents.Remove(cell);
        }
    }
    internal void ClearDependents()
    {
        if (dependents != null)
        {
            dependents.Clear();
        }
    }
    /// <summary>
    /// Unlike the local dependents list, this asks the workbook-wide tracker class2251_0 for the
    /// dependents of this sheet, row and column; callers such as ClearContent check that
    /// class2251_0 is not null before calling it.
    /// </summary>
    internal ArrayList GetDependents()
    {
        return worksheet.Workbook().method_34().class2251_0.method_5(worksheet.GetEntry(), row, column);
    }
    /// <summary>
    /// Entry point for calculating this one cell: builds a fresh context for the cell's sheet,
    /// copies the flags and evaluator into it, resets the formula state to 0 and runs
    /// CalculateCell.
    /// </summary>
    internal void CalculateWith(bool ignoreErrors, IFormulaEvaluator evaluator, bool flag)
    {
        EvaluationContext context = new EvaluationContext(worksheet.GetEntry());
        context.bool_2 = flag;
        context.method_9(evaluator);
        // bool_1 decides whether calculation errors are logged and absorbed (true) or thrown
        // (false); CalculateFormulaValue and CheckCalculated both branch on it.
        context.bool_1 = ignoreErrors;
        // Puts the cell back to state 0 so a 1 or 2 left from an earlier run does not affect this
        // calculation; SetFormulaState does nothing on a non-formula cell.
        SetFormulaState(0);
        CalculateCell(context);
    }
    /// <summary>
    /// Calculates this cell's formula and stores the result. Array-formula masters go to
    /// CalculateArrayFormula; other cells first try to resolve their own bytes into a tree; if that
    /// yields nothing, the bytes must be a single reference (token 1) to a header cell whose
    /// RangeSource holds the shared formula bytes. Any other layout is logged and leaves the cell
    /// at state 2 with its previous cached value.
    /// </summary>
    internal void CalculateCell(EvaluationContext context)
    {
        // A master computes the whole array area and fills every member cell, including this one,
        // so there is nothing more to do here afterwards.
        if (IsSharedFormulaMaster())
        {
            CalculateArrayFormula(context, true);
            return;
        }
        PrepareEvaluation(context);
        ReferenceResolver resolver = new ReferenceResolver(context);
        byte[] formulaBytes = ((CellFormula)cellValue).byte_0;
        // A non-null tree means the cell's own bytes hold a complete formula, and it is evaluated
        // straight away.
        IGridRange node = resolver.method_1(formulaBytes, 0, -1, true);
        if (node != null)
        {
            CalculateFormulaValue(node, context, false);
            return;
        }
        // Falls back to reading the raw tokens to find out what kind of reference the bytes hold.
        TokenReaderBase reader = resolver.method_0();
        reader.vmethod_0(formulaBytes, 0, -1);
        // No tokens at all: the formula cannot be evaluated, so the cell is marked done (2)
        // without a new result.
        if (!reader.method_4())
        {
            SetFormulaState(2);
            return;
        }
        byte token = formulaBytes[reader.method_0()];
        if (token == 1)
        {
            CellArea header = reader.vmethod_1(context);
            // After the header reference there must be no more tokens; a token 1 followed by more
            // data is not handled and only logged.
            if (reader.method_4())
            {
                if (DiagnosticLog.smethod_2())
                {
                    DiagnosticLog.smethod_3(AppendCellName(null, this).Append(": Unsupported formula with token[01] and more data than header reference").ToString());
                }
                SetFormulaState(2);
                return;
            }
            // The cache key combines context.int_2 with the header's row and column, so every
            // member of one shared range maps to the same entry within a calculation.
            object key = context.method_33(context.int_2, header.method_3(), header.method_7());
            Class1874 cached = (Class1874)context.method_39(key);
            // A cached tree was built for another member of the same shared range; it is reused
            // instead of parsing the header's bytes again.
            if (cached != null)
            {
                node = cached.interface128_0;
                // Shifts the cached tree by the distance from the cell that used it last, then
                // records this cell's position; for example, a tree last used at row 10, column 2
                // and reused at row 12, column 2 receives (2, 0).
                node.ContainsCell(row - cached.int_2, column - cached.int_3);
                cached.int_2 = row;
                cached.int_3 = column;
                CalculateFormulaValue(node, context, false);
                return;
            }
            // The header cell must either be this cell or hold a formula whose RangeSource carries
            // the shared bytes; anything else is treated as unresolvable.
            Cell headerCell = worksheet.GetOrCreateCell(header.method_3(), header.method_7());
            if (headerCell != null && (headerCell == this || headerCell.HasFormula()))
            {
                RangeSource source = headerCell.GetFormulaObject();
                if (source == null)
                {
                    if (DiagnosticLog.smethod_2())
                    {
                        DiagnosticLog.smethod_3(AppendCellName(null, this).Append(": Header cell has no formula data").ToString());
                    }
                    SetFormulaState(2);
                    return;
                }
                node = resolver.method_1(source.method_7(), 0, -1, true);
                // Only areas larger than one cell are cached, since a one-cell area has no other
                // member to reuse the tree.
                if (source.method_1().EndRow > source.method_1().StartRow || source.method_1().EndColumn > source.method_1().StartColumn)
                {
                    cached = new Class1874(source.method_1(), node);
                    context.method_36(key, cached);
                }
                CalculateFormulaValue(node, context, false);
                return;
            }
            if (DiagnosticLog.smethod_2())
            {
                DiagnosticLog.smethod_3(AppendCellName(null, this).Append(": Formula with token[01] without header cell").ToString());
            }
            SetFormulaState(2);
            return;
        }
        else
        {
            // Any first token other than 1 is not handled here; the cell keeps its old cached
            // value and is marked done.
            if (DiagnosticLog.smethod_2())
            {
                DiagnosticLog.smethod_3(AppendCellName(null, this).Append(": Unsupported formula with token[").Append(token).Append(']').ToString());
            }
            SetFormulaState(2);
            return;
        }
    }
    /// <summary>
    /// Evaluates the array formula whose header this cell's bytes point to and distributes the
    /// results over the header's area. When fillCells is true, or the result kind forces it, each
    /// area cell still at state 0 receives its own element and null is returned; otherwise the
    /// cached Class1873 holding the whole result is returned for the caller to pick an element
    /// from. Header state 1 found here means a circular reference: it throws unless context.bool_1
    /// is set, in which case it is logged and the area is marked done.
    /// </summary>
    private Class1873 CalculateArrayFormula(EvaluationContext context, bool fillCells)
    {
        PrepareEvaluation(context);
        ReferenceResolver resolver = new ReferenceResolver(context);
        TokenReaderBase reader = resolver.method_0();
        byte[] formulaBytes = ((CellFormula)cellValue).byte_0;
        reader.vmethod_0(formulaBytes, 0, -1);
        // Reads the header reference from this cell's bytes; unlike CalculateCell, no check is
        // made that nothing follows it.
        CellArea header = reader.vmethod_1(context);
        Cell headerCell = worksheet.GetOrCreateCell(header.method_3(), header.method_7());
        if (headerCell != null && headerCell.HasFormula())
        {
            Worksheet3 sheet = worksheet;
            // The context is moved to the header's position, overwriting what PrepareEvaluation
            // set for this cell, because the formula is evaluated as if at the header.
            context.int_0 = header.method_3();
            context.short_0 = (short)header.method_7();
            RangeSource source = headerCell.GetFormulaObject();
            CellArea2 area = source.method_1();
            int startRow = area.StartRow;
            int startColumn = area.StartColumn;
            // int_1 and short_1 become the area's height and width; for an area spanning rows 3 to
            // 5 and columns 2 to 3 they are 3 and 2.
            context.int_1 = area.EndRow - startRow + 1;
            context.short_1 = (short)(area.EndColumn - startColumn + 1);
            // Unlike the key in CalculateCell, this one is built from the header row, header
            // column and int_2 in that order.
            object key = context.method_33(context.int_0, context.short_0, context.int_2);
            AreaIterator cachedResult = context.method_39(key);
            IRangeSet results = (cachedResult != null) ? ((Class1873)cachedResult).interface127_0 : null;
            // No cached result: the header's shared bytes must be parsed and evaluated once for
            // the whole area.
            if (cachedResult == null)
            {
                IGridRange node = resolver.method_1(source.method_7(), 0, -1, true);
                int state = headerCell.GetFormulaState();
                // Header state 2 means it was already calculated without leaving a cached result;
                // state 1 means it is being evaluated further up the call chain, which is a
                // circular reference.
                switch (state)
                {
                    case 2:
                        // The message names the header cell and, when this cell is a different
                        // member, appends this cell's address after "<-".
                        DiagnosticLog.smethod_3("Calculated header without cached result, finish all cells in array formula. Maybe " + GetCircularReferenceMessage(headerCell) + ((headerCell == this) ? "" : ("<-" + GetAddress())));
                        break;
                    case 1:
                        // Without bool_1 a circular reference aborts the calculation with a
                        // FormulaException; with it, the reference is logged and handled as if
                        // already calculated.
                        if (!context.bool_1)
                        {
                            throw new FormulaException(ErrorCode2.const_5, GetCircularReferenceMessage(headerCell) + ((headerCell == this) ? "" : ("<-" + GetAddress())));
                        }
                        DiagnosticLog.smethod_3(GetCircularReferenceMessage(headerCell));
                        state = 2;
                        break;
                }
                // Either nothing could be parsed or the header counts as done; every cell of the
                // area is marked 2 so none of them is calculated again in this run.
                if (node == null || state == 2)
                {
                    for (int i = 0; i < context.int_1; i++)
                    {
                        Row2 rowEntry = sheet.Rows().method_2(startRow + i);
                        for (int j = 0; j < context.short_1; j++)
                        {
                            rowEntry.method_12(startColumn + j).SetFormulaState(2);
                        }
                    }
                    return null;
                }
                // The header is pushed with method_44 and set to state 1 while the tree is
                // evaluated, so a reference back into the header is caught by the state checks;
                // method_45 and state 0 undo this afterwards.
                context.method_44(headerCell);
                headerCell.SetFormulaState(1);
                // Evaluates the tree as a set of results with WrapMode4.Code2; the loop below
                // replaces it while that set reports GetIsMerged.
                results = node.CreateIterator(context, WrapMode4.Code2);
                // While the results report GetIsMerged, the first element is taken, resolved with
                // GetAbove and iterated again with Code1. The loop stops when the tree itself has
                // data type Code1, when the first element is missing or is the tree itself, or
                // when GetAbove gives null, in which case an empty ResultWrapper is used.
                while (results.GetIsMerged())
                {
                    if (node.GetDataType(context) == WrapMode4.Code1)
                    {
                        break;
                    }
                    IGridRange first = results.Slice(0, 0);
                    if (first == null || first == node)
                    {
                        break;
                    }
                    node = first.GetAbove(context);
                    if (node == null)
                    {
                        results = new ResultWrapper(null);
                        break;
                    }
                    results = node.CreateIterator(context, WrapMode4.Code1);
                }
                // The header goes back to state 0, not 2, so the fill loop below still calculates
                // the header cell itself.
                headerCell.SetFormulaState(0);
                context.method_45();
                switch (results.GetCellStyleKind())
                {
                    case CellKind3.const_5:
                    case CellKind3.const_7:
                    case CellKind3.const_9:
                        // Results of kind const_5, const_7 or const_9 are cached when the caller
                        // wants them back (fillCells false) or when the area has more than one
                        // cell, so other members can reuse them.
                        if (!fillCells || context.int_1 > 1 || context.short_1 > 1)
                        {
                            cachedResult = new Class1873(area, results);
                            context.method_36(key, cachedResult);
                        }
                        break;
                    default:
                        // Any other result kind forces the area to be filled now, even when the
                        // caller passed fillCells as false; the method then returns null.
                        fillCells = true;
                        break;
                }
            }
            if (fillCells)
            {
                for (int k = 0; k < context.int_1; k++)
                {
                    Row2 rowEntry2 = sheet.Rows().method_2(startRow + k);
                    for (int l = 0; l < context.short_1; l++)
                    {
                        Cell target = rowEntry2.method_12(startColumn + l);
                        // Only cells still at state 0 get an element; cells already calculated (2)
                        // or being evaluated (1) keep their current values.
                        if (target.GetFormulaState() == 0)
                        {
                            target.CalculateFormulaValue(GetArrayResultElement(results, context, k, l), context, false);
                        }
                    }
                }
                if (cachedResult != null)
                {
                    // Once every cell holds its element, the cache entry is removed with
                    // method_40, so a later calculation evaluates the array again.
                    context.method_40(key);
                }
                return null;
            }
            // Returned only when nothing was filled; EvaluateOrSkip then picks this cell's element
            // from it.
            if (cachedResult != null)
            {
                return (Class1873)cachedResult;
            }
            return null;
        }
        else
        {
            SetFormulaState(2);
            return null;
        }
    }
    /// <summary>
    /// Builds text of the form "Circular Reference for Cell-" followed by the sheet name, "!" and
    /// the cell address.
    /// </summary>
    private string GetCircularReferenceMessage(Cell cell)
    {
        return AppendCellName(new StringBuilder().Append("Circular Reference for Cell-"), cell).ToString();
    }
    /// <summary>
    /// Appends the sheet name, "!" and the address of cell (not of this cell), creating a builder
    /// when none is passed in.
    /// </summary>
    private StringBuilder AppendCellName(StringBuilder builder, Cell cell)
    {
        if (builder == null)
        {
            builder = new StringBuilder();
        }
        builder.Append(cell.worksheet.GetEntry().method_19()).Append("!").Append(cell.GetAddress());
        return builder;
    }
    /// <summary>
    /// Picks the element at the given offset from an array result and resolves it until its data
    /// type is Code1. A non-Code1 element is replaced by its GetAbove value and looked up again;
    /// the loop ends with null when GetAbove gives null, and returns the element itself when its
    /// own iterator is merged and starts with that element, which would otherwise repeat forever.
    /// </summary>
    private IGridRange GetArrayResultElement(IRangeSet results, EvaluationContext context, int rowOffset, int columnOffset)
    {
        IGridRange element = FormulaHelpers.GetArrayElement(results, context, WrapMode4.Code1, rowOffset, columnOffset);
        while (element != null)
        {
            if (element.GetDataType(context) != WrapMode4.Code1)
            {
                element = element.GetAbove(context);
                if (element == null)
                {
                    break;
                }
                results = element.CreateIterator(context, WrapMode4.Code1);
                // An element whose iteration starts with itself would resolve to itself again, so
                // it is returned as it is.
                if (results.GetIsMerged() && results.Slice(0, 0) == element)
                {
                    break;
                }
                element = FormulaHelpers.GetArrayElement(results, context, WrapMode4.Code1, rowOffset, columnOffset);
                continue;
            }
            else
            {
                break;
            }
        }
        return element;
    }
    /// <summary>
    /// Calculates the cell through a full CalcEngine over the workbook object from method_34 rather
    /// than the single-cell path, then stores the result with state 2; non-formula cells are left
    /// alone.
    /// </summary>
    internal void CalculateRange(bool ignoreErrors, IFormulaEvaluator evaluator)
    {
        if (!HasFormula())
        {
            return;
        }
        try
        {
            SetFormulaState(0);
            // A new CalcEngine is created for each call, so nothing is shared with other
            // calculations through it.
            CalcEngine engine = new CalcEngine(worksheet.Workbook().method_34());
            engine.method_11(ignoreErrors, evaluator);
            engine.method_3(ToggleState5.Code1);
            object result = engine.method_7(this);
            // AssignValue turns null, FormulaError values and arrays into the forms the rest of
            // the class expects before they reach object_0.
            AssignValue(result, 2);
        }
        catch (Exception ex)
        {
            // With ignoreErrors set, any failure is swallowed and the previous cached value stays;
            // otherwise it becomes a FormulaException naming the address and the sheet.
            if (!ignoreErrors)
            {
                throw new FormulaException(ErrorCode2.const_5, DiagnosticLog.smethod_1(ex) + "\nError in calculating range " + GetAddress() + " in Worksheet " + worksheet.GetEntry().method_19());
            }
        }
    }
    internal Worksheet3 GetWorksheet()
    {
        return worksheet;
    }
    public Worksheet4 GetWorkbookSheet()
    {
        return worksheet.GetEntry();
    }
    /// <summary>
    /// Builds a formula value from a stored record. The formula bytes are everything from offset 20
    /// on, so data must be at least 20 bytes long; the cached result is read from offsets 6 to 13
    /// before the whole is wrapped in a new CellFormula.
    /// </summary>
    internal void SetFormulaValue(byte[] data, AccessMode2 mode)
    {
        byte[] formulaBytes = new byte[data.Length - 20];
        Array.Copy(data, 20, formulaBytes, 0, formulaBytes.Length);
        // When bytes 12 and 13 are both 255, byte 6 selects the kind of cached result instead of
        // the eight bytes being read as one double.
        if (data[12] == 255 && data[13] == 255)
        {
            switch (data[6])
            {
                // Kind 0 leaves cellValue untouched, so whatever the cell held before becomes the
                // cached result when it is wrapped below.
                case 0:
                    break;
                // Byte 8 picks between the same two shared objects SetBoolValue stores: 0 gives
                // object_1 (false), anything else gives object_0 (true).
                case 1:
                    cellValue = ((data[8] == 0) ? UnitConversion.object_1 : UnitConversion.object_0);
                    break;
                case 2:
                    // Byte 8 is passed to ErrorCodeConverter.smethod_7, which turns it into the
                    // stored error value.
                    cellValue = ErrorCodeConverter.smethod_7(data[8]);
                    break;
                case 3:
                    cellValue = null;
                    break;
                // Any other kind byte falls back to reading offsets 6 to 13 as a double, as in the
                // normal case below.
                default:
                {
                    double number = BitConverter.ToDouble(data, 6);
                    cellValue = ((number == 0.0) ? UnitConversion.object_2 : number);
                    break;
                }
            }
        }
        else
        {
            // A zero result is stored as the shared object_2 rather than a fresh boxed 0.0.
            double number = BitConverter.ToDouble(data, 6);
            cellValue = ((number == 0.0) ? UnitConversion.object_2 : number);
        }
        // The result read above becomes object_0 of the new CellFormula, and the formula text is
        // left null so it is regenerated on demand.
        cellValue = new CellFormula(null, formulaBytes, cellValue);
        // When the bytes start with the values 5, 0 and 1, they hold a header reference; the
        // header is located to see whether its RangeSource reports method_3, and if so this
        // formula is marked with method_9(true).
        if (formulaBytes[0] == 5 && formulaBytes[1] == 0 && formulaBytes[2] == 1)
        {
            int headerRow = 0;
            int headerColumn = 0;
            worksheet.Workbook().method_92().method_14(formulaBytes, out headerRow, out headerColumn);
            Cell headerCell = worksheet.GetOrCreateCell(headerRow, headerColumn);
            if (headerCell != null && headerCell.HasFormula() && headerCell.GetFormulaObject() != null && headerCell.GetFormulaObject().method_3())
            {
                ((CellFormula)cellValue).method_9(true);
            }
        }
    }
    /// <summary>
    /// -1 means no explicit style index; GetCalcIndex then asks the worksheet for a row or column
    /// default, and 15 is treated as the fallback index throughout.
    /// </summary>
    internal int recordIndex = -1;
    /// <summary>
    /// Creates a cell at a position; when the column is larger than the value DefaultCharWidth
    /// returns, the worksheet value is raised to it, so it keeps the largest column index seen.
    /// </summary>
    internal Cell(int rowIndex, short columnIndex, Worksheet3 owner)
    {
        row = rowIndex;
        column = columnIndex;
        worksheet = owner;
        if (columnIndex > owner.DefaultCharWidth())
        {
            owner.SetDefaultCharWidth(columnIndex);
        }
    }
    /// <summary>
    /// Creates a cell with row and column 0, for callers that set the position afterwards with
    /// Reset or SetRow.
    /// </summary>
    internal Cell(Worksheet3 owner)
    {
        worksheet = owner;
    }
    /// <summary>
    /// Reuses the instance for another column of the same row: value and explicit style index are
    /// dropped, and the row is kept.
    /// </summary>
    internal virtual void Reset(int columnIndex)
    {
        cellValue = null;
        recordIndex = -1;
        column = (short)columnIndex;
    }
    /// <summary>
    /// true is stored as the shared object_0 and false as object_1, the same pair SetFormulaValue
    /// uses for cached booleans.
    /// </summary>
    public void SetBoolValue(bool value)
    {
        ClearContent();
        cellValue = ((!value) ? ((object)UnitConversion.object_1) : UnitConversion.object_0);
    }
    /// <summary>
    /// Zero is stored as the shared object_2; any other value is boxed as an Int32.
    /// </summary>
    public void SetIntValue(int value)
    {
        ClearContent();
        cellValue = ((value == 0) ? ((object)UnitConversion.object_2) : ((object)value));
    }
    /// <summary>
    /// NaN and both infinities cannot be stored as numbers and become the text "#N/A"; zero becomes
    /// the shared object_3.
    /// </summary>
    public void SetDoubleValue(double value)
    {
        ClearContent();
        if (!double.IsNaN(value) && !double.IsInfinity(value))
        {
            cellValue = ((value == 0.0) ? ((object)UnitConversion.object_3) : ((object)value));
        }
        else
        {
            cellValue = "#N/A";
        }
    }
    /// <summary>
    /// Stores a double without ClearContent and without the NaN and infinity check, so the caller
    /// must have released the old value and must pass a finite number.
    /// </summary>
    internal void SetDoubleValueRaw(double value)
    {
        cellValue = ((value == 0.0) ? ((object)UnitConversion.object_3) : ((object)value));
    }
    /// <summary>
    /// True for a null value and for a plain text value whose display text is empty; a formula cell
    /// counts as non-empty even when its result is empty text, because its kind is const_4.
    /// </summary>
    internal bool IsEmpty()
    {
        if (cellValue == null)
        {
            return true;
        }
        if (GetValueKindInternal() == CellKind.const_6 && GetDisplayText() == "")
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Releases whatever the current value is tied to and sets the value to null. The path depends
    /// on the workbook flag method_34().bool_2: when false, only shared text and array formulas are
    /// cleaned up; when true, a formula cell is removed from the dependency trackers, and a value
    /// cell marks every cell that depends on it for recalculation.
    /// </summary>
    internal void ClearContent()
    {
        if (!worksheet.Workbook().method_34().bool_2)
        {
            if (cellValue != null)
            {
                // Plain text (const_6) gives its entry back to the workbook's text table; a
                // formula (const_4) detaches any array formula it heads via RefreshSharedFormula.
                switch (GetValueKindInternal())
                {
                    case CellKind.const_6:
                        worksheet.Workbook().class1577_0.method_16(cellValue, this);
                        break;
                    case CellKind.const_4:
                        RefreshSharedFormula();
                        break;
                }
                cellValue = null;
            }
        }
        else if (HasFormula())
        {
            // This step and the state reset run while the value is still a CellFormula, because
            // RefreshSharedFormula and SetFormulaState act only on formula cells.
            RefreshSharedFormula();
            worksheet.Workbook().method_34().class2248_0.method_3(this);
            SetFormulaState(0);
            if (worksheet.Workbook().method_34().class2251_0 != null)
            {
                worksheet.Workbook().method_34().class2251_0.method_3(this);
            }
            // The tracker class2251_0 is told about this cell both before and after
            // CellUtil.smethod_8 processes the formula bytes, which must happen before the value
            // is cleared.
            CellUtil.smethod_8(((CellFormula)cellValue).byte_0, -1, -1, this);
            if (worksheet.Workbook().method_34().class2251_0 != null)
            {
                worksheet.Workbook().method_34().class2251_0.method_3(this);
            }
            cellValue = null;
        }
        else
        {
            // GetValueType reports const_5 for non-error strings and SharedStringValue holders, so
            // both kinds give their entry back to the text table.
            if (GetValueType() == CellValueType.const_5)
            {
                worksheet.Workbook().class1577_0.method_16(cellValue, this);
            }
            cellValue = null;
            if (worksheet.Workbook().method_34().class2251_0 != null)
            {
                worksheet.Workbook().method_34().class2251_0.method_3(this);
            }
            // Every dependent in the local list is handed to class2248_0 and set back to state 0,
            // so it is calculated again with the changed input.
            IEnumerator enumerator = GetDependentsEnumerator();
            if (enumerator != null)
            {
                while (enumerator.MoveNext())
                {
                    Cell dependent = (Cell)enumerator.Current;
                    worksheet.Workbook().method_34().class2248_0.method_3(dependent);
                    dependent.SetFormulaState(0);
                }
            }
            // The workbook-wide tracker is asked as well, and its dependents are reset the same
            // way as the local list.
            if (worksheet.Workbook().method_34().class2251_0 != null && GetDependents().Count > 0)
            {
                foreach (Cell dependentCell in GetDependents())
                {
                    worksheet.Workbook().method_34().class2248_0.method_3(dependentCell);
                    dependentCell.SetFormulaState(0);
                }
            }
        }
    }
    /// <summary>
    /// Stores text, optionally trying first to read it as a typed value. Null or empty text goes
    /// straight to SetText; when parse is set and ReferenceResolver2.smethod_1 recognizes the text,
    /// the parsed value is stored through SetObjectValue and, with applyFormat, the number format
    /// found while parsing is applied.
    /// </summary>
    public void SetTextValue(string text, bool parse, bool applyFormat)
    {
        ClearContent();
        if (text != null && !(text == ""))
        {
            if (parse)
            {
                // A null result means the text is not a recognized value, so it is kept as
                // ordinary text.
                EvaluationResult parsed = ReferenceResolver2.smethod_1(text, worksheet.Workbook().method_34().method_2());
                if (parsed == null)
                {
                    SetText(text);
                    return;
                }
                SetObjectValue(parsed.method_2());
                if (applyFormat)
                {
                    // GetStyle includes borders borrowed from neighbors, so those borders become
                    // part of the stored style when it is written back.
                    CellFormat5 style = GetStyle();
                    style.method_87(parsed.method_5());
                    SetStyle(style);
                }
                return;
            }
        }
        SetText(text);
    }
    public void SetTextValueNoFormat(string text, bool parse)
    {
        SetTextValue(text, parse, false);
    }
    /// <summary>
    /// Stores text after clearing the cell. A leading apostrophe is dropped and turns on the style
    /// flag set by method_98, so "'123" is stored as "123"; a line break after the first character
    /// turns on the method_75 style flag. Null only clears the cell.
    /// </summary>
    public virtual void SetText(string text)
    {
        ClearContent();
        if (text != null)
        {
            // The apostrophe is removed before the line-break test, so the test runs on the text
            // that is actually stored.
            if (text.Length > 0 && text[0] == '\'')
            {
                CellFormat5 style = GetStyle();
                style.method_98(true);
                text = text.Substring(1);
                SetStyleContext(style);
            }
            SetStringValue(text);
            // IndexOf must be greater than 0, so a line break at the very first character does not
            // set the flag.
            if (text.IndexOf("\n") > 0)
            {
                CellFormat5 wrapStyle = GetStyle();
                wrapStyle.method_75(true);
                SetStyleContext(wrapStyle);
            }
        }
    }
    /// <summary>
    /// Stores text without clearing first. Text accepted by ErrorCodeConverter.smethod_9 is stored
    /// as a plain string; any other text is passed with this cell to the workbook text table
    /// through class1577_0.method_12, which does not assign cellValue here.
    /// </summary>
    internal void SetStringValue(string text)
    {
        if (ErrorCodeConverter.smethod_9(text))
        {
            cellValue = text;
        }
        else
        {
            // Only while the sheet setting method_2().Hyperlinked() is true is text longer than
            // 32767 characters refused with a FormulaException.
            if (GetWorkbookSheet().method_8().method_2().Hyperlinked() && text.Length > 32767)
            {
                throw new FormulaException(ErrorCode2.const_10, GetAddress() + "String length max than 32K.");
            }
            worksheet.Workbook().class1577_0.method_12(text, this);
        }
    }
    /// <summary>
    /// Stores a date as a serial number using the workbook date system from AutoFit(). A negative
    /// serial is stored as text instead: formatted through the cell's style when that style is a
    /// date style (method_112), otherwise DateTime.ToString.
    /// </summary>
    public void SetDateTimeValue(DateTime value)
    {
        ClearContent();
        double number = DateConverter.smethod_15(value, worksheet.Workbook().method_34().method_2().AutoFit());
        if (number < 0.0)
        {
            CellFormat5 style = GetStyleContext();
            string text = null;
            if (style.method_112())
            {
                text = FormatWithStyle(style, value);
            }
            else
            {
                text = value.ToString();
            }
            SetText(text);
        }
        else
        {
            // Serials of 0 or more go through SetDoubleValue, which clears the cell again and
            // replaces 0.0 with object_3.
            SetDoubleValue(number);
        }
    }
    /// <summary>
    /// Formats value with the style's built-in format index (method_76) and custom format string
    /// (method_86), using the language, culture and flags of the workbook the style belongs to.
    /// </summary>
    private static string FormatWithStyle(CellFormat5 style, object value)
    {
        CellFormat2 settings = style.method_14().method_34().method_2();
        bool readOnly = settings.isReadOnly;
        return FormatService.smethod_16(style.method_76(), style.method_86(), value, settings.AutoFit(), settings.EngineLanguage(), settings.Culture(), readOnly);
    }
    /// <summary>
    /// Returns the value as a DateTime: formula cells are read through their cached result,
    /// DateTime values come back as they are, and Int32 or Double values are turned from serial
    /// numbers into dates. An empty cell, a formula without a cached result, or any other type
    /// throws a FormulaException.
    /// </summary>
    public DateTime GetDateTimeValue()
    {
        if (cellValue == null)
        {
            throw new FormulaException(ErrorCode2.const_7, "Cell contains no data in Cell " + GetAddress());
        }
        object value = cellValue;
        if (value is CellFormula)
        {
            value = ((CellFormula)cellValue).object_0;
            if (value == null)
            {
                throw new FormulaException(ErrorCode2.const_7, "Cell contains no data in Cell " + GetAddress());
            }
        }
        switch (Type.GetTypeCode(value.GetType()))
        {
            case TypeCode.DateTime:
                return (DateTime)value;
            case TypeCode.Double:
                return DateConverter.smethod_14((double)value, worksheet.Workbook().method_34().method_2()
                    .AutoFit());
            case TypeCode.Int32:
                return DateConverter.smethod_14((int)value, worksheet.Workbook().method_34().method_2()
                    .AutoFit());
            default:
                throw new FormulaException(ErrorCode2.const_7, "Not a DateTime value in Cell " + GetAddress());
        }
    }
    /// <summary>
    /// Reports the type code of the stored object itself, so a formula cell or text holder gives
    /// TypeCode.Object rather than the type of its result.
    /// </summary>
    internal TypeCode GetValueTypeCode()
    {
        if (cellValue != null)
        {
            return Type.GetTypeCode(cellValue.GetType());
        }
        return TypeCode.Empty;
    }
    /// <summary>
    /// Stores any value by sending it to the matching typed setter. Null only clears the cell;
    /// small integer types become Int32; 32- and 64-bit integers outside the range ±536870911
    /// become doubles; floating types and Decimal go to SetDoubleValue; DateTime goes to
    /// SetDateTimeValue; strings and chars become text, and any other type is stored as its
    /// ToString text.
    /// </summary>
    public void SetObjectValue(object value)
    {
        ClearContent();
        if (value == null)
        {
            return;
        }
        switch (Type.GetTypeCode(value.GetType()))
        {
            // Empty and DBNull clear the cell again, which leaves it empty just like the null
            // case.
            case TypeCode.Empty:
            case TypeCode.DBNull:
                ClearContent();
                break;
            case TypeCode.Boolean:
                SetBoolValue(NumberConverter.smethod_4(value));
                break;
            case TypeCode.Char:
                SetText(((char)value).ToString());
                break;
            case TypeCode.SByte:
                SetIntValue((sbyte)value);
                break;
            case TypeCode.Byte:
                SetIntValue((byte)value);
                break;
            case TypeCode.Int16:
                SetIntValue((short)value);
                break;
            case TypeCode.UInt16:
                SetIntValue((ushort)value);
                break;
            case TypeCode.Int32:
                SetIntValue(NumberConverter.smethod_2(value));
                break;
            case TypeCode.UInt32:
                // A UInt32 above 536870911 is stored as a double; for example 600000000 becomes
                // 6E+08 while 500000000 stays an Int32.
                if ((uint)value > 536870911)
                {
                    SetDoubleValue((uint)value);
                }
                else
                {
                    SetIntValue(NumberConverter.smethod_11((uint)value));
                }
                break;
            case TypeCode.Int64:
                {
                    long longValue = (long)value;
                    // The range is symmetric and exclusive at the edges: -536870911 stays an Int32
                    // but -536870912 is stored as a double.
                    if (longValue > 536870911 || longValue < -536870911)
                    {
                        SetDoubleValue(longValue);
                    }
                    else
                    {
                        SetIntValue((int)longValue);
                    }
                    break;
                }
            case TypeCode.UInt64:
                if ((ulong)value > 536870911)
                {
                    SetDoubleValue((ulong)value);
                }
                else
                {
                    SetIntValue(NumberConverter.smethod_12((ulong)value));
                }
                break;
            case TypeCode.Single:
                SetDoubleValue((float)value);
                break;
            case TypeCode.Double:
                SetDoubleValue(NumberConverter.smethod_1(value));
                break;
            case TypeCode.Decimal:
                SetDoubleValue(NumberConverter.smethod_14((decimal)value));
                break;
            case TypeCode.DateTime:
                SetDateTimeValue((DateTime)value);
                break;
            // This default also catches every type not listed, including class instances, which
            // end up as their ToString text; C# allows it to appear before the String case without
            // changing the result.
            default:
                SetText(value.ToString());
                break;
            case TypeCode.String:
                SetText((string)value);
                break;
        }
    }
    /// <summary>
    /// Writes this formula cell as records through writer: first any bytes pending in buffer, then
    /// the formula record, then an array, shared or data-table record when one belongs to this
    /// cell, then a string record when the cached result is text. A cell without formula bytes
    /// writes nothing, and any failure other than running out of memory is reported as an invalid
    /// formula naming the sheet and address.
    /// </summary>
    internal void WriteFormulaBytes(ref byte[] buffer, ref int length, int xfIndex, RecordWriter writer)
    {
        CellFormula formula = (CellFormula)cellValue;
        try
        {
            if (formula.byte_0 == null)
            {
                return;
            }
            // Pending bytes are flushed first so the formula record follows them in the output;
            // the caller gets back a fresh buffer of the same size and a length of 0.
            if (length != 0)
            {
                writer.method_1(buffer, length);
                length = 0;
                buffer = new byte[buffer.Length];
            }
            // The record takes row, column, style index, cached result, the shared-reference test
            // and two workbook settings; the column is cast to byte at this call.
            Class1753 formulaRecord = new Class1753(formula.byte_0);
            formulaRecord.method_10((ushort)row, (byte)column, (ushort)xfIndex, formula.object_0, HasSharedReferences(), worksheet.Workbook().method_34().method_2()
                .flags, worksheet.Workbook().method_34().method_2()
                .AutoFit());
            formulaRecord.vmethod_0(writer);
            // A RangeSource whose method_3 reports true is written as a Class1691 record and any
            // other as a DimensionRecord; a cell with a data table instead writes a Class1839
            // record.
            if (formula.method_0() != null)
            {
                if (formula.method_0().method_3())
                {
                    Class1691 arrayRecord = new Class1691();
                    arrayRecord.method_10(formula.method_0());
                    arrayRecord.vmethod_0(writer);
                }
                else
                {
                    DimensionRecord sharedRecord = new DimensionRecord();
                    sharedRecord.Populate(formula.method_0());
                    sharedRecord.vmethod_0(writer);
                }
            }
            else if (formula.method_2() != null)
            {
                new Class1839(formula.method_2()).vmethod_0(writer);
            }
            // A string record follows only when the cached result is text; null and non-text
            // results end the output here.
            object value = formula.object_0;
            if (value == null)
            {
                return;
            }
            string text = null;
            if (value is string)
            {
                text = (string)value;
                // Strings accepted by ErrorCodeConverter.smethod_8 are the error results, and no
                // string record is written for them.
                if (ErrorCodeConverter.smethod_8(text))
                {
                    return;
                }
            }
            else
            {
                if (value is SharedStringValue)
                {
                    text = ((SharedStringValue)value).string_0;
                }
            }
            if (text != null)
            {
                new Class1834(text).vmethod_0(writer);
            }
        }
        catch (OutOfMemoryException ex)
        {
            throw ex;
        }
        catch (Exception)
        {
            // Uses the cached formula text string_1, which may be null when the formula was never
            // turned into text.
            throw new FormulaException(ErrorCode2.const_5, "Invalid formula: " + formula.string_1 + " in " + worksheet.GetEntry().method_19() + "!" + GetAddress());
        }
    }
    public int GetRow()
    {
        return row;
    }
    /// <summary>
    /// Takes a ushort, so only rows up to 65535 can be set through this method.
    /// </summary>
    internal void SetRow(ushort value)
    {
        row = value;
    }
    public int GetColumn()
    {
        return column;
    }
    /// <summary>
    /// Copies content and style from source, then adjusts the formula's references by the column
    /// distance between the two cells; for example, source column 2 and target column 5 shift
    /// references by 3.
    /// </summary>
    internal void MoveContentFrom(Cell source)
    {
        CopyFromCellInternal(source);
        if (source.HasFormula())
        {
            // A source with shared references has its formula rebuilt here by parsing its formula
            // text again, before the column adjustment is applied.
            if (source.HasSharedReferences())
            {
                SetFormulaString(source.GetFormulaString());
            }
            // The cached text is dropped because the bytes change below and GetFormulaString must
            // regenerate it.
            if (source.column != column)
            {
                CellFormula formula = (CellFormula)cellValue;
                formula.string_1 = null;
                CellUtil.smethod_9(worksheet.Workbook(), 0, 0, 0, column, column - source.column, source.column, formula.byte_0, -1, -1);
            }
        }
    }
    /// <summary>
    /// Row counterpart of MoveContentFrom: references are shifted by the row distance, and only
    /// when shiftReferences is set.
    /// </summary>
    internal void CopyColumnContent(Cell source, bool shiftReferences)
    {
        CopyFromCellInternal(source);
        if (source.HasFormula())
        {
            if (source.HasSharedReferences())
            {
                SetFormulaString(source.GetFormulaString());
            }
            if (source.row != row && shiftReferences)
            {
                CellFormula formula = (CellFormula)cellValue;
                formula.string_1 = null;
                CellUtil.smethod_9(worksheet.Workbook(), row, row - source.row, source.row, 0, 0, 0, formula.byte_0, -1, -1);
            }
        }
    }
    /// <summary>
    /// Moves the cell right by count when shift is set and it sits at or right of index, then
    /// adjusts its formula for the inserted columns. For example, index 3 and count 2 move column 4
    /// to 6 and leave column 2 in place.
    /// </summary>
    internal void InsertColumnShift(int index, int count, Worksheet4 sheet, bool shift)
    {
        int oldColumn = column;
        // Without shift the cell keeps its column, but its formula is still adjusted below with
        // equal old and new columns.
        if (shift && column >= index)
        {
            column = (short)(column + count);
        }
        int newColumn = column;
        // Dropping the cached text forces GetFormulaString to regenerate it from the adjusted
        // bytes.
        if (HasFormula())
        {
            CellFormula formula = (CellFormula)cellValue;
            formula.string_1 = null;
            if (formula.method_0() != null)
            {
                // The RangeSource of an array or shared formula is given the same old and new
                // position so its own references stay in step.
                formula.method_0().method_11(sheet, shift, oldColumn, newColumn, count, index);
            }
            CellUtil.smethod_15(sheet, shift, index, count, oldColumn, newColumn, -1, -1, formula.byte_0);
        }
    }
    /// <summary>
    /// Row counterpart of InsertColumnShift: a cell at or below index moves down by count when
    /// shift is set, and the formula and any RangeSource are adjusted for the inserted rows.
    /// </summary>
    internal void InsertRowShift(int index, int count, Worksheet4 sheet, bool shift)
    {
        int oldRow = row;
        if (shift && row >= index)
        {
            row += count;
        }
        int newRow = row;
        if (HasFormula())
        {
            CellFormula formula = (CellFormula)cellValue;
            formula.string_1 = null;
            if (formula.method_0() != null)
            {
                formula.method_0().method_9(sheet, shift, oldRow, newRow, count, index);
            }
            CellUtil.smethod_12(sheet, shift, index, count, oldRow, newRow, -1, -1, formula.byte_0);
        }
    }
    /// <summary>
    /// Inserts count cells into area by pushing cells down: a cell inside the area's columns at or
    /// below its first row moves count rows down, and its formula is adjusted through
    /// NotifyShiftedReferences with the old position.
    /// </summary>
    internal void ShiftOnInsert(CellArea2 area, int count, Worksheet4 sheet, bool shift)
    {
        int oldRow = row;
        int oldColumn = column;
        if (column >= area.StartColumn && column <= area.EndColumn && row >= area.StartRow)
        {
            row += count;
        }
        NotifyShiftedReferences(ShiftDirection.const_0, area, count, sheet, shift, oldRow, oldColumn);
    }
    /// <summary>
    /// Deletes the rows of area within its columns and reports what happened: 2 when this cell lies
    /// in the deleted rows (returned at once, before any reference update), 1 when it sat below
    /// them and moved up, and 0 otherwise. For example, with rows 5 to 7 and count 3, row 9 moves
    /// to 6 and returns 1, row 6 returns 2 and row 3 returns 0.
    /// </summary>
    internal int ShiftOnDelete(CellArea2 area, int count, Worksheet4 sheet, bool shift)
    {
        int result = 0;
        int oldRow = row;
        int oldColumn = column;
        if (column >= area.StartColumn && column <= area.EndColumn && row >= area.StartRow)
        {
            if (row > area.EndRow)
            {
                row -= count;
                result = 1;
            }
            else if (row >= area.StartRow)
            {
                return 2;
            }
        }
        // References are adjusted even for cells that did not move, since their formulas may still
        // point into the changed area.
        NotifyShiftedReferences(ShiftDirection.const_4, area, count, sheet, shift, oldRow, oldColumn);
        return result;
    }
    /// <summary>
    /// Inserts count cells into area by pushing cells right: a cell in the area's rows at or right
    /// of its first column moves count columns right, and the position passed on is the one after
    /// the move.
    /// </summary>
    internal void ShiftRight(CellArea2 area, int count, Worksheet4 sheet, bool shift)
    {
        if (row >= area.StartRow && row <= area.EndRow && column >= area.StartColumn)
        {
            column = (short)(column + count);
        }
        NotifyShiftedReferences(ShiftDirection.const_3, area, count, sheet, shift, row, column);
    }
    /// <summary>
    /// Deletes the columns of area within its rows: returns true at once when the cell lies in the
    /// deleted columns, moves a cell right of them left by count, and otherwise adjusts only its
    /// formula and returns false.
    /// </summary>
    internal bool ShiftLeft(CellArea2 area, int count, Worksheet4 sheet, bool shift)
    {
        if (row >= area.StartRow && row <= area.EndRow)
        {
            if (column > area.EndColumn)
            {
                column = (short)(column - count);
            }
            else if (column >= area.StartColumn)
            {
                return true;
            }
        }
        NotifyShiftedReferences(ShiftDirection.const_1, area, count, sheet, shift, row, column);
        return false;
    }
    /// <summary>
    /// Adjusts a formula cell's references after a block of cells has moved. Each direction uses
    /// its own CellUtil routine on the formula bytes, drops the cached text, and for const_0 and
    /// const_4 also informs the RangeSource of the old and new position; non-formula cells and
    /// other directions are left unchanged.
    /// </summary>
    internal void NotifyShiftedReferences(ShiftDirection direction, CellArea2 area, int count, Worksheet4 sheet, bool shift, int oldRow, int oldColumn)
    {
        switch (direction)
        {
            default:
                return;
            case ShiftDirection.const_0:
                if (HasFormula())
                {
                    CellFormula formula = (CellFormula)cellValue;
                    CellUtil.smethod_29(area, count, sheet, shift, formula.byte_0, -1, -1);
                    formula.string_1 = null;
                    if (formula.method_0() != null)
                    {
                        formula.method_0().method_10(sheet, shift, area, count, ShiftDirection.const_0, oldRow, oldColumn, row, column);
                    }
                }
                break;
            // For const_1 only the cell's own bytes are adjusted; its RangeSource is not updated.
            case ShiftDirection.const_1:
                if (HasFormula())
                {
                    CellFormula formula2 = (CellFormula)cellValue;
                    CellUtil.smethod_32(area, count, sheet, shift, formula2.byte_0, -1, -1);
                    formula2.string_1 = null;
                }
                break;
            // For const_3 the RangeSource bytes are adjusted with the same routine as the cell's
            // own bytes rather than through the RangeSource itself.
            case ShiftDirection.const_3:
                if (HasFormula())
                {
                    CellFormula formula3 = (CellFormula)cellValue;
                    CellUtil.smethod_31(area, count, sheet, shift, formula3.byte_0, -1, -1, 0, 0, 0, 0);
                    formula3.string_1 = null;
                    if (formula3.method_0() != null)
                    {
                        CellUtil.smethod_31(area, count, sheet, shift, formula3.method_0().method_7(), -1, -1, 0, 0, 0, 0);
                    }
                }
                break;
            case ShiftDirection.const_4:
                if (HasFormula())
                {
                    CellFormula formula4 = (CellFormula)cellValue;
                    CellUtil.smethod_30(area, count, sheet, shift, formula4.byte_0, -1, -1);
                    formula4.string_1 = null;
                    if (formula4.method_0() != null)
                    {
                        formula4.method_0().method_10(sheet, shift, area, count, ShiftDirection.const_4, oldRow, oldColumn, row, column);
                    }
                }
                break;
        }
    }
    public bool HasFormula()
    {
        if (cellValue != null)
        {
            return cellValue is CellFormula;
        }
        return false;
    }
    internal bool IsFormulaCell()
    {
        return HasFormula();
    }
    /// <summary>
    /// With a cell given, answers for that cell instead of this one; without one, runs
    /// CellUtil.smethod_4 over this cell's formula bytes.
    /// </summary>
    internal bool IsReferencedBy(Cell cell)
    {
        if (cell != null)
        {
            return cell.IsReferencedBy(null);
        }
        if (cellValue != null && cellValue is CellFormula)
        {
            CellFormula formula = (CellFormula)cellValue;
            // The bytes of a RangeSource take priority over the cell's own bytes, which for
            // members of a shared range point to the header.
            if (formula.method_0() != null)
            {
                return CellUtil.smethod_4(worksheet.Workbook(), formula.method_0().method_7(), -1);
            }
            if (formula.byte_0 != null)
            {
                return CellUtil.smethod_4(worksheet.Workbook(), formula.byte_0, -1);
            }
        }
        return false;
    }
    internal CellFormula GetFormulaData()
    {
        if (cellValue != null && cellValue is CellFormula)
        {
            return (CellFormula)cellValue;
        }
        return null;
    }
    /// <summary>
    /// Classifies the value by type, looking at the cached result for formula cells: null or no
    /// result gives const_3, DateTime const_1, error strings const_2, other strings and text
    /// holders const_5, Int32 and Double const_4, Boolean const_0, and anything else const_6.
    /// Unlike GetValueType, it never consults the style.
    /// </summary>
    internal CellValueType GetValueKind()
    {
        if (cellValue == null)
        {
            return CellValueType.const_3;
        }
        object value = cellValue;
        if (value is CellFormula)
        {
            value = ((CellFormula)cellValue).object_0;
            if (value == null)
            {
                return CellValueType.const_3;
            }
        }
        switch (Type.GetTypeCode(value.GetType()))
        {
            case TypeCode.DateTime:
                return CellValueType.const_1;
            case TypeCode.String:
                if (ErrorCodeConverter.smethod_8((string)value))
                {
                    return CellValueType.const_2;
                }
                return CellValueType.const_5;
            case TypeCode.Int32:
            case TypeCode.Double:
                return CellValueType.const_4;
            case TypeCode.Boolean:
                return CellValueType.const_0;
            default:
                if (value is SharedStringValue)
                {
                    return CellValueType.const_5;
                }
                return CellValueType.const_6;
        }
    }
    /// <summary>
    /// Same classification as GetValueKind except that an Int32 or Double whose style is a date
    /// style (method_112) reports const_1, the DateTime kind; ClearContent and ToString depend on
    /// this version.
    /// </summary>
    public CellValueType GetValueType()
    {
        if (cellValue == null)
        {
            return CellValueType.const_3;
        }
        object value = cellValue;
        if (value is CellFormula)
        {
            value = ((CellFormula)cellValue).object_0;
            if (value == null)
            {
                return CellValueType.const_3;
            }
        }
        switch (Type.GetTypeCode(value.GetType()))
        {
            case TypeCode.DateTime:
                return CellValueType.const_1;
            case TypeCode.String:
                if (ErrorCodeConverter.smethod_8((string)value))
                {
                    return CellValueType.const_2;
                }
                return CellValueType.const_5;
            case TypeCode.Int32:
            case TypeCode.Double:
                if (GetStyleContext().method_112())
                {
                    return CellValueType.const_1;
                }
                return CellValueType.const_4;
            case TypeCode.Boolean:
                return CellValueType.const_0;
            default:
                if (value is SharedStringValue)
                {
                    return CellValueType.const_5;
                }
                return CellValueType.const_6;
        }
    }
    /// <summary>
    /// Maps the raw value to a kind and a number without unwrapping formulas, so a formula cell
    /// reports const_4 with number -1. Booleans give 0 or 1, dates their serial number, error
    /// strings a fixed code and plain strings or text holders -1 or the holder's int_1.
    /// </summary>
    internal Enum546 GetNumericValue(out double number)
    {
        number = 0.0;
        // Null and the empty string both count as empty (const_6) with number 0.
        if (cellValue == null || "".Equals(cellValue))
        {
            return Enum546.const_6;
        }
        switch (Type.GetTypeCode(cellValue.GetType()))
        {
            case TypeCode.Boolean:
                number = ((!(bool)cellValue) ? 0 : 1);
                return Enum546.const_0;
            case TypeCode.Double:
                // Class2394.smethod_2 decides between const_2 and const_3 for doubles and
                // converted dates; smethod_0 does the same for Int32 values.
                number = (double)cellValue;
                if (Class2394.smethod_2(number))
                {
                    return Enum546.const_2;
                }
                return Enum546.const_3;
            case TypeCode.Int32:
                {
                    int intValue = (int)cellValue;
                    number = intValue;
                    if (Class2394.smethod_0(intValue))
                    {
                        return Enum546.const_2;
                    }
                    return Enum546.const_3;
                }
            case TypeCode.DateTime:
                number = DateConverter.smethod_15((DateTime)cellValue, worksheet.Workbook().method_34()
                    .method_2()
                    .AutoFit());
                if (Class2394.smethod_2(number))
                {
                    return Enum546.const_2;
                }
                return Enum546.const_3;
            case TypeCode.String:
                {
                    string text = (string)cellValue;
                    // Each recognized error text gets its fixed code: for example "#DIV/0!" gives
                    // 7 and "#N/A" gives 42, all with kind const_1.
                    switch (text)
                    {
                        case "#NAME?":
                            number = 29.0;
                            return Enum546.const_1;
                        case "#DIV/0!":
                            number = 7.0;
                            return Enum546.const_1;
                        case "#VALUE!":
                            number = 15.0;
                            return Enum546.const_1;
                        case "#REF!":
                            number = 23.0;
                            return Enum546.const_1;
                        case "#N/A":
                            number = 42.0;
                            return Enum546.const_1;
                        case "#NUM!":
                            number = 36.0;
                            return Enum546.const_1;
                        case "#NULL!":
                            number = 0.0;
                            return Enum546.const_1;
                    }
                    number = -1.0;
                    return Enum546.const_5;
                }
            // Any other type: a text holder reports its int_1, a formula reports const_4, and
            // everything else counts as empty.
            default:
                {
                    number = -1.0;
                    if (cellValue is SharedStringValue)
                    {
                        number = ((SharedStringValue)cellValue).int_1;
                        return Enum546.const_5;
                    }
                    if (cellValue is CellFormula)
                    {
                        return Enum546.const_4;
                    }
                    return Enum546.const_6;
                }
        }
    }
    /// <summary>
    /// Classifies the raw stored object: null or unknown types give const_7, date-styled numbers
    /// and DateTime const_8, other Int32 const_2 and Double const_3, error strings const_1, other
    /// strings and text holders const_6, Boolean const_0, and a CellFormula const_4 regardless of
    /// its result.
    /// </summary>
    internal CellKind GetValueKindInternal()
    {
        if (cellValue == null)
        {
            return CellKind.const_7;
        }
        switch (Type.GetTypeCode(cellValue.GetType()))
        {
            case TypeCode.Double:
                if (GetStyleContext().method_112())
                {
                    return CellKind.const_8;
                }
                return CellKind.const_3;
            case TypeCode.Int32:
                if (GetStyleContext().method_112())
                {
                    return CellKind.const_8;
                }
                return CellKind.const_2;
            case TypeCode.DateTime:
                return CellKind.const_8;
            case TypeCode.String:
                if (ErrorCodeConverter.smethod_8((string)cellValue))
                {
                    return CellKind.const_1;
                }
                return CellKind.const_6;
            case TypeCode.Boolean:
                return CellKind.const_0;
            default:
                if (cellValue is SharedStringValue)
                {
                    return CellKind.const_6;
                }
                if (cellValue is CellFormula)
                {
                    return CellKind.const_4;
                }
                return CellKind.const_7;
        }
    }
    /// <summary>
    /// Returns int_1 of a SharedStringValue holder and -1 for every other value, including formula
    /// cells.
    /// </summary>
    internal int GetErrorCode()
    {
        if (cellValue is SharedStringValue)
        {
            return ((SharedStringValue)cellValue).int_1;
        }
        return -1;
    }
    public string GetAddress()
    {
        return DateConverter.smethod_6(row, column);
    }
    /// <summary>
    /// True only for a formula cell whose cached result is a string accepted by
    /// ErrorCodeConverter.smethod_8, the same test that makes GetValueType report const_2.
    /// </summary>
    public bool IsStringFormula()
    {
        if (!HasFormula())
        {
            return false;
        }
        object value = ((CellFormula)cellValue).object_0;
        if (value != null && value is string && ErrorCodeConverter.smethod_8((string)value))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Returns the value as displayed by its number format. Text comes back unchanged; other values
    /// are formatted with the style's custom format string when it has one, or its built-in index
    /// otherwise, and a result flagged by method_5 shows as "#".
    /// </summary>
    public string GetDisplayText()
    {
        if (cellValue == null)
        {
            return "";
        }
        object value = GetPlainValue();
        if (value == null)
        {
            return "";
        }
        if (value is string)
        {
            return (string)value;
        }
        CellFormat5 style = GetStyleContext();
        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        IRecordFormatter formatter = null;
        // A non-empty custom format string (method_86) takes priority over the built-in format
        // index (method_76).
        formatter = ((style.method_86() != null && !(style.method_86() == "")) ? GetWorkbookSheet().method_8().method_2()
            .LayoutEngine()
            .method_22(style.method_86(), true) : GetWorkbookSheet().method_8().method_2().LayoutEngine()
            .method_21(style.method_76(), GetWorkbookSheet().method_8()
                .method_74()));
        FormatResult4 result = formatter.FormatRecordAs(GetWorkbookSheet().method_8().method_2().LayoutEngine()
            .method_16(), typeCode, value);
        if (result.method_5())
        {
            return "#";
        }
        // Looks backwards for the last position where method_16 holds and inserts that position's
        // method_20 character into the text of method_7 at offset method_18; for example, the text
        // "12.5" with offset 2 and character 'x' gives "12x.5".
        int count = result.method_15();
        if (count > 0)
        {
            int index = count - 1;
            while (index > -1 && !result.method_16(index))
            {
                index--;
            }
            if (index > -1)
            {
                // When method_7 gives no characters, only the single character is returned.
                char[] chars = result.method_7();
                if (chars == null)
                {
                    char c = result.method_20(index);
                    return c.ToString();
                }
                char[] expanded = new char[chars.Length + 1];
                int position = result.method_18(index);
                Array.Copy(chars, expanded, position);
                expanded[position] = result.method_20(index);
                Array.Copy(chars, position, expanded, position + 1, chars.Length - position);
                return new string(expanded);
            }
        }
        // No inserted character was found, so the text method_8 produces is returned.
        return result.method_8();
    }
    /// <summary>
    /// Picks the formatter for format, or for the cell's own style when format is null: a non-empty
    /// custom format string wins over the built-in index, as in GetDisplayText.
    /// </summary>
    internal IRecordFormatter GetNumberFormat(CellFormat5 format)
    {
        CellFormat5 style = format;
        if (style == null)
        {
            style = GetStyleContext();
        }
        if (style.method_86() != null && !(style.method_86() == ""))
        {
            return GetWorkbookSheet().method_8().method_2().LayoutEngine()
            .method_22(style.method_86(), true);
        }
        return GetWorkbookSheet().method_8().method_2().LayoutEngine()
        .method_21(style.method_76(), GetWorkbookSheet().method_8()
            .method_74());
    }
    internal IRecordFormatter GetDefaultNumberFormat()
    {
        return GetNumberFormat(null);
    }
    /// <summary>
    /// Formats the plain value with the given style's formatter; an empty value gives a new, empty
    /// FormatResult4 without looking up any formatter.
    /// </summary>
    internal FormatResult4 FormatWithFormat(FormatArgs args, CellFormat5 format)
    {
        object value = GetPlainValue();
        if (value == null)
        {
            return new FormatResult4();
        }
        return GetNumberFormat(format).FormatRecord(args, value);
    }
    internal FormatResult4 FormatWithFormatDefault(FormatArgs args)
    {
        return FormatWithFormat(args, null);
    }
    /// <summary>
    /// Returns the plain value with numbers passed through the number format's scaling and dates
    /// turned into scaled serial numbers; text and other values come back unchanged, and an empty
    /// cell gives null.
    /// </summary>
    internal object GetRawValue()
    {
        object value = GetPlainValue();
        if (value == null)
        {
            return null;
        }
        switch (Type.GetTypeCode(value.GetType()))
        {
            case TypeCode.Double:
                return ApplyNumberFormatScale((double)value);
            case TypeCode.Int32:
                return ApplyNumberFormatScale((int)value);
            case TypeCode.DateTime:
                return ApplyNumberFormatScale(DateConverter.smethod_15((DateTime)value, GetWorkbookSheet().method_8().method_2()
                    .AutoFit()));
            default:
                return value;
        }
    }
    /// <summary>
    /// Scales value the way the cell's number format would before display. A custom format string
    /// is used first; the built-in index 0 returns the value unchanged without looking up a
    /// formatter.
    /// </summary>
    private double ApplyNumberFormatScale(double value)
    {
        CellFormat5 style = GetStyleContext();
        if (style.method_86() != null && !(style.method_86() == ""))
        {
            return ScaleByFormat(GetWorkbookSheet().method_8().method_2().LayoutEngine()
            .method_22(style.method_86(), true), value);
        }
        if (style.method_76() == 0)
        {
            return value;
        }
        return ScaleByFormat(GetWorkbookSheet().method_8().method_2().LayoutEngine()
        .method_21(style.method_76(), GetWorkbookSheet().method_8()
            .method_74()), value);
    }
    /// <summary>
    /// Only formatters whose mode is Scaled, const_4 or const_5 (through NumberFormatBase.method_5)
    /// or Conditional (through ScaleNumber) change the value; every other mode returns it as given.
    /// </summary>
    private double ScaleByFormat(IRecordFormatter formatter, double value)
    {
        switch (formatter.GetMode())
        {
            case FormatPartKind.Scaled:
            case FormatPartKind.const_4:
            case FormatPartKind.const_5:
                return ((NumberFormatBase)formatter).method_5(value);
            case FormatPartKind.Conditional:
                return ((ConditionalFormat3)formatter).ScaleNumber(value);
            default:
                return value;
        }
    }
    /// <summary>
    /// Formats the value for a width of at most 11 characters taken from the column's raw width,
    /// then returns method_9(1, false) of the result.
    /// </summary>
    internal string GetFormattedValueShort()
    {
        object value = GetPlainValue();
        if (value == null)
        {
            return "";
        }
        FormatArgs args = new FormatArgs();
        // The raw width is truncated to an int; widths above 11 are capped at 11 with the flag
        // false, so 15 gives Class945(11, false) and 8 gives Class945(8, true).
        int width = (int)worksheet.GetColumnWidthRaw(column);
        if (width > 11)
        {
            args.method_1(new Class945(11, false));
        }
        else
        {
            args.method_1(new Class945(width, true));
        }
        FormatResult4 result = null;
        // Doubles and Int32 values use the general formatter from method_24 and ignore the cell's
        // own format; other values go through the cell's default format.
        if (value is double)
        {
            result = GetWorkbookSheet().method_8().method_2().LayoutEngine()
                .method_24()
                .FormatRecordAs(args, TypeCode.Double, value);
        }
        else if (value is int)
        {
            result = GetWorkbookSheet().method_8().method_2().LayoutEngine()
                .method_24()
                .FormatRecordAs(args, TypeCode.Int32, value);
        }
        else
        {
            result = GetDefaultNumberFormat().FormatRecord(GetWorkbookSheet().method_8().method_2().LayoutEngine()
                .method_16(), value);
        }
        return result.method_9(1, false);
    }
    /// <summary>
    /// Formats the value with the cell's default number format and returns it trimmed to digits
    /// through method_9. A result flagged by method_5 gives "#" when digits is 1 or less; an
    /// unflagged result with negative digits gives the full method_8 text.
    /// </summary>
    internal string FormatValue(int digits, bool pad)
    {
        object value = GetPlainValue();
        if (value == null)
        {
            return "";
        }
        FormatSettings2 settings = GetWorkbookSheet().method_8().method_2().LayoutEngine();
        FormatResult4 result = GetDefaultNumberFormat().FormatRecord(settings.method_16(), value);
        // A flagged result with digits above 1 still goes to method_9 below.
        if (result.method_5())
        {
            if (digits <= 1)
            {
                return "#";
            }
        }
        else if (digits < 0)
        {
            return result.method_8();
        }
        return result.method_9(digits, pad);
    }
    /// <summary>
    /// Reduces the value to what is shown: a formula gives its cached result, a text holder gives
    /// its text, and null stays null.
    /// </summary>
    internal object GetPlainValue()
    {
        object value = cellValue;
        if (value is CellFormula)
        {
            value = ((CellFormula)value).object_0;
        }
        if (value is SharedStringValue)
        {
            return ((SharedStringValue)value).string_0;
        }
        return value;
    }
    /// <summary>
    /// Returns the value formatted to fit the column width as displayed. A result flagged by
    /// method_5 becomes the raw formatted text when the style's method_68 is 90, or a row of '#'
    /// characters sized by the width provider. Otherwise the digit count is lowered one at a time
    /// until the text, measured in the cell's font, fits the column width.
    /// </summary>
    public string GetFormattedText()
    {
        object value = GetPlainValue();
        if (value == null)
        {
            return "";
        }
        // A cell in a merged range records that range in sharedFormulaRef before formatting.
        if (HasSharedFormulaEntry())
        {
            CellRange2 range = GetSharedFormulaEntry();
            if (range != null)
            {
                SetSharedFormulaRef(new LineMetrics(range.Area()));
            }
        }
        GetWorkbookSheet().method_8().method_2().LayoutEngine();
        FormatArgs args = new FormatArgs();
        // Class943 is bound to this cell and answers width questions through vmethod_8; it is used
        // both for the count of '#' characters and for the starting digit count.
        Class943 widthProvider = new Class943(this);
        args.method_1(widthProvider);
        FormatResult4 result = GetDefaultNumberFormat().FormatRecord(args, value);
        if (result.method_5())
        {
            CellFormat5 style = GetStyleContext();
            // Style value 90 from method_68 sends the value to GetFormattedStringInternal instead
            // of showing '#' characters.
            if (style != null && style.method_68() == 90)
            {
                return GetFormattedStringInternal();
            }
            // A count below 1 gives the empty string rather than an empty row of '#'.
            int hashCount = widthProvider.vmethod_8(null, '#');
            if (hashCount >= 1)
            {
                return new string('#', hashCount);
            }
            return "";
        }
        int digits = 0;
        bool found = false;
        // Searches backwards for the last position where method_16 holds and the width provider
        // gives a positive digit count; the first such count is the starting point for the fitting
        // loop.
        for (int i = result.method_15() - 1; i > -1; i--)
        {
            if (result.method_16(i))
            {
                digits = widthProvider.vmethod_8(result.method_8(), result.method_20(i));
                if (digits > 0)
                {
                    found = true;
                    break;
                }
            }
        }
        // No position gave a positive count, so the text is returned with method_9(0, true) and no
        // measuring is done.
        if (!found)
        {
            return result.method_9(0, true);
        }
        // The available width is the cached column width times 72 divided by method_142; for
        // example a width of 64 with method_142 at 96 gives 48.
        float availableWidth = (float)((double)(GetWorkbookSheet().method_10().GetCachedColumnWidth(column) * 72) / (double)GetWorkbookSheet().method_8().method_20()
            .method_142());
        FontRecord font = GetStyle().method_64();
        FontFace face = FontFactory.smethod_6(font.method_34(), font.method_77(), false);
        while (true)
        {
            string text = result.method_9(digits, true);
            float width;
            float scaledWidth;
            // When the font reports method_24 or method_26, both measurements are scaled by 0.6
            // before comparing.
            if (!font.method_24() && !font.method_26())
            {
                width = face.MeasureString(text, font.method_42());
                scaledWidth = face.MeasureStringScaled(text, font.method_42());
            }
            else
            {
                width = face.MeasureString(text, font.method_42()) * 0.6f;
                scaledWidth = face.MeasureStringScaled(text, font.method_42()) * 0.6f;
            }
            // The average of the plain and scaled measurements is compared with the available
            // width; the loop stops when the text fits or when digits has reached 0, so it always
            // ends.
            float averageWidth = (width + scaledWidth) / 2f;
            if (!(averageWidth > availableWidth) || digits <= 0)
            {
                break;
            }
            digits--;
        }
        return result.method_9(digits, true);
    }
    /// <summary>
    /// Formats the value by type without going through the formatter objects: date-styled numbers
    /// become dates first, other numbers and dates use FormatWithStyle with plain fallbacks, text
    /// uses the fourth section of a custom format, and booleans become "TRUE" or "FALSE". An empty
    /// cell, a formula without a result or an unknown type gives "".
    /// </summary>
    private string GetFormattedStringInternal()
    {
        CellFormat5 style = GetStyleContext();
        if (cellValue == null)
        {
            return "";
        }
        object value = cellValue;
        if (value is CellFormula)
        {
            value = ((CellFormula)cellValue).object_0;
            if (value == null)
            {
                return "";
            }
        }
        if (value is SharedStringValue)
        {
            return ((SharedStringValue)value).string_0;
        }
        switch (Type.GetTypeCode(value.GetType()))
        {
            // A negative number under a date style gives "#" because it is not turned into a date.
            case TypeCode.Double:
                if (style.method_112())
                {
                    if ((double)value < 0.0)
                    {
                        return "#";
                    }
                    value = DateConverter.smethod_14((double)value, worksheet.Workbook().method_34()
                        .method_2()
                        .AutoFit());
                    string text = FormatWithStyle(style, value);
                    // A formatted date starting with "B1" has those two characters removed; for
                    // example "B1text" becomes "text".
                    if (text != null && text.Length >= 2 && text.Substring(0, 2) == "B1")
                    {
                        text = text.Substring(2, text.Length - 2);
                    }
                    if (text == null)
                    {
                        return ((DateTime)value).ToString();
                    }
                    return text;
                }
                else
                {
                    string text = FormatWithStyle(style, value);
                    if (text != null)
                    {
                        return text;
                    }
                    // Without a format result the double is written with up to 15 decimals, so 0.1
                    // gives "0.1" and 2.0 gives "2".
                    return ((double)value).ToString("0.###############");
                }
            case TypeCode.DateTime:
                {
                    string text = FormatWithStyle(style, value);
                    if (text == null)
                    {
                        return ((DateTime)value).ToString();
                    }
                    return text;
                }
            case TypeCode.String:
                if (style.method_86() != null && style.method_86() != "")
                {
                    // Only a custom format with at least four sections applies to text; with fewer
                    // sections the text is returned unchanged.
                    string[] sections = style.method_86().Split(';');
                    if (sections.Length >= 4)
                    {
                        CellFormat2 settings = style.method_14().method_34()
                            .method_2();
                        string textSection = (string)FormatService.smethod_6(sections[3], settings.EngineLanguage(), settings.isReadOnly)[0];
                        if (textSection != null && textSection != "")
                        {
                            // Quotes and apostrophes are removed from the section and '@' is
                            // replaced by the text; a section reading "Total "@ with the value x
                            // gives Total x.
                            return textSection.Replace("'", "").Replace("\"", "").Replace("@", (string)value);
                        }
                    }
                }
                return (string)value;
            // Int32 values follow the same rules as doubles, except that without a format result
            // they are written with ToString.
            case TypeCode.Int32:
                if (style.method_112())
                {
                    if ((int)value < 0)
                    {
                        return "#";
                    }
                    value = DateConverter.smethod_14((int)value, worksheet.Workbook().method_34()
                        .method_2()
                        .AutoFit());
                    string dateText = FormatWithStyle(style, value);
                    if (dateText == null)
                    {
                        return ((DateTime)value).ToString();
                    }
                    return dateText;
                }
                else
                {
                    string dateText = FormatWithStyle(style, value);
                    if (dateText == null)
                    {
                        return ((int)value).ToString();
                    }
                    return dateText;
                }
            default:
                return "";
            // Booleans ignore the style and always give "TRUE" or "FALSE".
            case TypeCode.Boolean:
                if ((bool)value)
                {
                    return "TRUE";
                }
                return "FALSE";
        }
    }
    /// <summary>
    /// Reads the value as a double and truncates it toward zero, so 3.9 gives 3 and -3.9 gives -3;
    /// values outside the Int32 range throw.
    /// </summary>
    public int GetIntValue()
    {
        double number = GetDoubleValue();
        // Both Int32 limits are included, so exactly 2147483647.0 is accepted.
        if (number <= 2147483647.0 && number >= -2147483648.0)
        {
            return (int)number;
        }
        throw new FormulaException(ErrorCode2.const_7, "Cell value type is double , but the value is out of integer range.");
    }
    /// <summary>
    /// Returns the numeric value, reading the cached result for formula cells: DateTime becomes its
    /// serial number, Int32 is widened, and text, booleans or an empty cell throw a
    /// FormulaException.
    /// </summary>
    public double GetDoubleValue()
    {
        if (cellValue == null)
        {
            throw new FormulaException(ErrorCode2.const_7, "Cell contains no data in Cell " + GetAddress());
        }
        object value = cellValue;
        if (value is CellFormula)
        {
            value = ((CellFormula)value).object_0;
            if (value == null)
            {
                throw new FormulaException(ErrorCode2.const_7, "Cell contains no data in Cell " + GetAddress());
            }
        }
        switch (Type.GetTypeCode(value.GetType()))
        {
            case TypeCode.DateTime:
                return DateConverter.smethod_15((DateTime)value, worksheet.Workbook().method_34()
                    .method_2()
                    .AutoFit());
            case TypeCode.Double:
                return (double)value;
            case TypeCode.Int32:
                return (int)value;
            default:
                throw new FormulaException(ErrorCode2.const_7, "Not a numeric value in Cell " + GetAddress());
        }
    }
    /// <summary>
    /// The bounds are exclusive, so a value equal to the largest float still throws.
    /// </summary>
    public float GetFloatValue()
    {
        double number = GetDoubleValue();
        if (number < 3.4028234663852886E+38 && number > -3.4028234663852886E+38)
        {
            return (float)number;
        }
        throw new FormulaException(ErrorCode2.const_7, "Cell value type is double ,but the value is out of float range.");
    }
    /// <summary>
    /// Returns the boolean value, using the cached result for formula cells; any other type or a
    /// missing value throws.
    /// </summary>
    public bool GetBoolValue()
    {
        if (cellValue == null)
        {
            throw new FormulaException(ErrorCode2.const_7, "Cell contains no datain in Cell" + GetAddress());
        }
        object value = cellValue;
        if (value is CellFormula)
        {
            value = ((CellFormula)cellValue).object_0;
        }
        // Also catches a formula whose cached result is null, which the null check above does not
        // cover.
        if (value == null || !(value is bool))
        {
            throw new FormulaException(ErrorCode2.const_7, "Cell value must be boolean." + GetAddress());
        }
        return (bool)value;
    }
    /// <summary>
    /// Replaces any non-empty value with its display text through SetText, so numbers and formulas
    /// become plain text.
    /// </summary>
    internal void RefreshText()
    {
        if (GetValueKindInternal() != CellKind.const_7)
        {
            SetText(GetDisplayText());
        }
    }
    /// <summary>
    /// Builds a style from the cell's effective index without borrowing borders from neighbors.
    /// </summary>
    internal CellFormat5 CreateStyleContext()
    {
        CellFormat5 style = new CellFormat5(worksheet.Workbook());
        style.method_29(worksheet.Workbook(), GetCalcIndex());
        return style;
    }
    /// <summary>
    /// Like CreateStyleContext but borrows neighbor borders only for sides that are not on the edge
    /// of the given range.
    /// </summary>
    internal CellFormat5 CreateStyleContextWithRange(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        CellFormat5 style = new CellFormat5(worksheet.Workbook());
        style.method_29(worksheet.Workbook(), GetCalcIndex());
        style = ApplyNeighborBordersInRange(style, firstRow, firstColumn, lastRow, lastColumn, false);
        return style;
    }
    /// <summary>
    /// Fills in unset borders of style from the facing borders of neighboring cells, skipping sides
    /// that lie on the range's edge or the sheet's edge. A side counts as unset when the style has
    /// no border set (method_12 null) or that side's line style is 0. When copyOnWrite is set,
    /// style is replaced by a new CellFormat5 before the first change, so the passed object is not
    /// modified.
    /// </summary>
    private CellFormat5 ApplyNeighborBordersInRange(CellFormat5 style, int firstRow, int firstColumn, int lastRow, int lastColumn, bool copyOnWrite)
    {
        // Top side: borrowed from the Code8 side of the cell above, only when this row is not the
        // range's first row or row 0.
        if (row != firstRow && row != 0 && (style.method_12() == null || style.method_13().method_5(PermissionFlags2.Code4).method_6() == 0))
        {
            Row2 aboveRow = worksheet.Rows().method_8(row - 1, true, false);
            // Rows for which method_36 is true are skipped, so their cells never lend a border.
            if (aboveRow != null && !aboveRow.method_36())
            {
                Cell aboveCell = aboveRow.method_18(column);
                if (aboveCell != null)
                {
                    CellFormat5 aboveStyle = aboveCell.GetStyleContext();
                    if (aboveStyle.method_12() != null && aboveStyle.method_13().method_5(PermissionFlags2.Code8).method_6() != 0)
                    {
                        // Replaces style only once; later sides change the new object directly.
                        if (copyOnWrite)
                        {
                            style = new CellFormat5(style.method_14());
                            copyOnWrite = false;
                        }
                        // Both the line style (method_6/method_7) and the class2360_0 settings of
                        // the neighbor's side are copied.
                        style.method_13().method_5(PermissionFlags2.Code4).method_7(aboveStyle.method_13().method_5(PermissionFlags2.Code8).method_6());
                        style.method_13().method_5(PermissionFlags2.Code4).class2360_0.method_30(aboveStyle.method_13().method_5(PermissionFlags2.Code8).class2360_0);
                    }
                }
            }
        }
        // Bottom side: borrowed from the Code4 side of the cell below, unless this is the range's
        // last row or row 1048575.
        if (row != lastRow && row != 1048575 && (style.method_12() == null || style.method_13().method_5(PermissionFlags2.Code8).method_6() == 0))
        {
            Row2 belowRow = worksheet.Rows().method_8(row + 1, true, false);
            if (belowRow != null && !belowRow.method_36())
            {
                Cell belowCell = belowRow.method_18(column);
                if (belowCell != null)
                {
                    CellFormat5 belowStyle = belowCell.GetStyleContext();
                    if (belowStyle.method_12() != null && belowStyle.method_13().method_5(PermissionFlags2.Code4).method_6() != 0)
                    {
                        if (copyOnWrite)
                        {
                            style = new CellFormat5(style.method_14());
                            copyOnWrite = false;
                        }
                        style.method_13().method_5(PermissionFlags2.Code8).method_7(belowStyle.method_13().method_5(PermissionFlags2.Code4).method_6());
                        style.method_13().method_5(PermissionFlags2.Code8).class2360_0.method_30(belowStyle.method_13().method_5(PermissionFlags2.Code4).class2360_0);
                    }
                }
            }
        }
        // currentRow and position carry the left-hand lookup over to the right-hand one, so the
        // row is searched at most twice.
        Row2 currentRow = null;
        int position = -1;
        // Left side: borrowed from the cell just before this one in the row, but only when that
        // cell's column is exactly column - 1.
        if (column != firstColumn && column != 0 && (style.method_12() == null || style.method_13().method_5(PermissionFlags2.Code1).method_6() == 0))
        {
            currentRow = worksheet.Rows().method_8(row, true, false);
            if (currentRow != null)
            {
                position = currentRow.method_15(column, 0, currentRow.method_0() - 1);
                if (position > 0)
                {
                    Cell leftCell = currentRow.method_8(position - 1);
                    if (leftCell.column == column - 1)
                    {
                        CellFormat5 leftStyle = leftCell.GetStyleContext();
                        if (leftStyle.method_12() != null && leftStyle.method_13().method_5(PermissionFlags2.Code2).method_6() != 0)
                        {
                            if (copyOnWrite)
                            {
                                style = new CellFormat5(style.method_14());
                                copyOnWrite = false;
                            }
                            // The left neighbor's border is taken only when its column entry's
                            // method_11 is false, or when this style already has a border on any
                            // of its four sides.
                            if (!leftCell.GetWorkbookSheet().method_10().ColumnCollection().method_11(leftCell.GetColumn())
                                .method_11() || (style.method_12() != null && (style.method_13()
                                .method_5(PermissionFlags2.Code2).method_6() != 0 || style
                                .method_13().method_5(PermissionFlags2.Code1).method_6() != 0 || style
                                .method_13().method_5(PermissionFlags2.Code4).method_6() != 0 || style
                                .method_13().method_5(PermissionFlags2.Code8).method_6() != 0)))
                            {
                                style.method_13().method_5(PermissionFlags2.Code1).method_7(leftStyle.method_13().method_5(PermissionFlags2.Code2).method_6());
                                style.method_13().method_5(PermissionFlags2.Code1).class2360_0.method_30(leftStyle.method_13().method_5(PermissionFlags2.Code2).class2360_0);
                            }
                        }
                    }
                }
            }
            else
            {
                // No row exists, so position becomes 0; the right-hand step then sees a null row
                // with a non-negative position and does no lookup.
                position = 0;
            }
        }
        // Right side: borrowed from the cell in column + 1, unless this is the range's last column
        // or column 16383.
        if (column != lastColumn && column != 16383 && (style.method_12() == null || style.method_13().method_5(PermissionFlags2.Code2).method_6() == 0))
        {
            Cell rightCell = null;
            // When the left step never ran, the row is fetched here and the cell at column + 1 is
            // searched for directly.
            if (currentRow == null)
            {
                if (position < 0)
                {
                    currentRow = worksheet.Rows().method_8(row, true, false);
                    if (currentRow != null)
                    {
                        position = currentRow.method_15(column + 1, 0, currentRow.method_0() - 1);
                        if (position >= 0)
                        {
                            rightCell = currentRow.method_8(position);
                        }
                    }
                }
            }
            else if (position < 0)
            {
                // The left step found a row but no slot for this cell, so column + 1 is searched
                // directly.
                position = currentRow.method_15(column + 1, 0, currentRow.method_0() - 1);
                if (position >= 0)
                {
                    rightCell = currentRow.method_8(position);
                }
            }
            else
            {
                // The left step found this cell's slot, so the next stored cell is checked and
                // used only when its column is exactly column + 1.
                position++;
                if (position < currentRow.method_0())
                {
                    rightCell = currentRow.method_8(position);
                    if (rightCell.column != column + 1)
                    {
                        rightCell = null;
                    }
                }
            }
            if (rightCell != null)
            {
                CellFormat5 rightStyle = rightCell.GetStyleContext();
                if (rightStyle.method_12() != null && rightStyle.method_13().method_5(PermissionFlags2.Code1).method_6() != 0)
                {
                    if (copyOnWrite)
                    {
                        style = new CellFormat5(style.method_14());
                        copyOnWrite = false;
                    }
                    if (!rightCell.GetWorkbookSheet().method_10().ColumnCollection().method_11(rightCell.GetColumn())
                                .method_11() || (style.method_12() != null && (style.method_13()
                                .method_5(PermissionFlags2.Code2).method_6() != 0 || style
                                .method_13().method_5(PermissionFlags2.Code1).method_6() != 0 || style
                                .method_13().method_5(PermissionFlags2.Code4).method_6() != 0 || style
                                .method_13().method_5(PermissionFlags2.Code8).method_6() != 0)))
                    {
                        style.method_13().method_5(PermissionFlags2.Code2).method_7(rightStyle.method_13().method_5(PermissionFlags2.Code1).method_6());
                        style.method_13().method_5(PermissionFlags2.Code2).class2360_0.method_30(rightStyle.method_13().method_5(PermissionFlags2.Code1).class2360_0);
                    }
                }
            }
        }
        return style;
    }
    /// <summary>
    /// Builds the cell's style with neighbor borders filled in for unset sides, over the whole
    /// sheet rather than a range.
    /// </summary>
    public virtual CellFormat5 GetStyle()
    {
        CellFormat5 style = new CellFormat5(worksheet.Workbook());
        style.method_29(worksheet.Workbook(), GetCalcIndex());
        style = ApplyNeighborBorders(style, false);
        return style;
    }
    /// <summary>
    /// Same as GetStyle when applyBorders is set; otherwise the same as CreateStyleContext.
    /// </summary>
    public CellFormat5 CreateStyleContextNoCopy(bool applyBorders)
    {
        CellFormat5 style = new CellFormat5(worksheet.Workbook());
        style.method_29(worksheet.Workbook(), GetCalcIndex());
        if (applyBorders)
        {
            style = ApplyNeighborBorders(style, false);
        }
        return style;
    }
    /// <summary>
    /// Registers style in the workbook's style list and points the cell at it; null resets the cell
    /// to its row or column default. When the workbook setting Shaded() is on and the style's
    /// method_55(const_1) flag is set, each changed border side is also written onto the facing
    /// side of the neighbor across it.
    /// </summary>
    public virtual void SetStyle(CellFormat5 style)
    {
        if (style == null)
        {
            recordIndex = -1;
            return;
        }
        // The style before the change is taken first, so the comparisons below push only the
        // border sides that actually differ from the old ones.
        CellFormat5 currentStyle = CreateStyleContext();
        Workbook3 workbook = worksheet.Workbook();
        // A style not yet bound to a workbook is bound to this cell's workbook before registering.
        if (style.method_14() == null)
        {
            style.method_15(workbook);
        }
        // method_6 returns the index under which the style is held, which becomes the explicit
        // index of this cell.
        recordIndex = workbook.method_110().method_6(style);
        if (!workbook.method_34().method_2().Shaded() || !style.method_55(MergeState.const_1))
        {
            return;
        }
        Cell neighbor = null;
        CellFormat5 neighborStyle = null;
        BorderFormat border = null;
        // The Code1 side faces column - 1, so it is copied to that neighbor's Code2 side when
        // flagged by const_2 and changed.
        if (column > 0 && style.method_55(MergeState.const_2) && !style.method_13().method_5(PermissionFlags2.Code1).method_11(currentStyle.method_13().method_5(PermissionFlags2.Code1)))
        {
            neighbor = worksheet.GetOrCreateCell(row, column - 1);
            // Only neighbors with an explicit index other than 15 are updated, so cells still
            // using a default style are not given one here.
            if (neighbor != null && neighbor.HasCalcIndex())
            {
                neighborStyle = neighbor.CreateStyleContext();
                border = style.method_13().method_5(PermissionFlags2.Code1);
                neighborStyle.method_13().method_5(PermissionFlags2.Code2).method_7(border.method_6());
                // The color settings in class2360_0 are copied only when a line style is set;
                // clearing the border copies just the 0 line style.
                if (border.method_6() != 0)
                {
                    neighborStyle.method_13().method_5(PermissionFlags2.Code2).class2360_0.method_30(border.class2360_0);
                }
                neighbor.SetStyleContext(neighborStyle);
            }
        }
        if (row > 0 && style.method_55(MergeState.const_4) && !style.method_13().method_5(PermissionFlags2.Code4).method_11(currentStyle.method_13().method_5(PermissionFlags2.Code4)))
        {
            neighbor = worksheet.GetOrCreateCell(row - 1, column);
            if (neighbor != null && neighbor.HasCalcIndex())
            {
                neighborStyle = neighbor.CreateStyleContext();
                border = style.method_13().method_5(PermissionFlags2.Code4);
                neighborStyle.method_13().method_5(PermissionFlags2.Code8).method_7(border.method_6());
                if (border.method_6() != 0)
                {
                    neighborStyle.method_13().method_5(PermissionFlags2.Code8).class2360_0.method_30(border.class2360_0);
                }
                neighbor.SetStyleContext(neighborStyle);
            }
        }
        if (column < 16383 && style.method_55(MergeState.const_3) && !style.method_13().method_5(PermissionFlags2.Code2).method_11(currentStyle.method_13().method_5(PermissionFlags2.Code2)))
        {
            neighbor = worksheet.GetOrCreateCell(row, column + 1);
            if (neighbor != null && neighbor.HasCalcIndex())
            {
                neighborStyle = neighbor.CreateStyleContext();
                border = style.method_13().method_5(PermissionFlags2.Code2);
                neighborStyle.method_13().method_5(PermissionFlags2.Code1).method_7(border.method_6());
                if (border.method_6() != 0)
                {
                    neighborStyle.method_13().method_5(PermissionFlags2.Code1).class2360_0.method_30(border.class2360_0);
                }
                neighbor.SetStyleContext(neighborStyle);
            }
        }
        if (row < 1048575 && style.method_55(MergeState.const_5) && !style.method_13().method_5(PermissionFlags2.Code8).method_11(currentStyle.method_13().method_5(PermissionFlags2.Code8)))
        {
            neighbor = worksheet.GetOrCreateCell(row + 1, column);
            if (neighbor != null && neighbor.HasCalcIndex())
            {
                neighborStyle = neighbor.CreateStyleContext();
                border = style.method_13().method_5(PermissionFlags2.Code8);
                neighborStyle.method_13().method_5(PermissionFlags2.Code4).method_7(border.method_6());
                if (border.method_6() != 0)
                {
                    neighborStyle.method_13().method_5(PermissionFlags2.Code4).class2360_0.method_30(border.class2360_0);
                }
                neighbor.SetStyleContext(neighborStyle);
            }
        }
    }
    /// <summary>
    /// Registers style and points the cell at it without touching neighbors; null resets the cell
    /// to its row or column default.
    /// </summary>
    internal void SetStyleContext(CellFormat5 style)
    {
        if (style == null)
        {
            recordIndex = -1;
            return;
        }
        if (style.method_14() == null)
        {
            style.method_15(worksheet.Workbook());
        }
        recordIndex = worksheet.Workbook().method_110().method_6(style);
    }
    /// <summary>
    /// Applies only the parts of style whose method_55 flags are set, on top of the cell's current
    /// style, grouped by the method_39, method_37, method_41, method_35, method_43 and method_45
    /// tests. With merge false it behaves as SetStyle, and with merge true and a null style it does
    /// nothing.
    /// </summary>
    public virtual void SetStyleMerged(CellFormat5 style, bool merge)
    {
        if (!merge)
        {
            SetStyle(style);
            return;
        }
        if (style == null)
        {
            return;
        }
        Workbook3 workbook = worksheet.Workbook();
        if (style.method_14() == null)
        {
            style.method_15(workbook);
        }
        // The merged style starts from the cell's current effective style without neighbor
        // borders, so unflagged attributes keep their present values.
        CellFormat5 merged = new CellFormat5(workbook);
        merged.method_29(workbook, GetCalcIndex());
        // Each attribute in this group, and in the font group below, is copied only when its own
        // method_55 flag is set.
        if (style.method_39())
        {
            if (style.method_55(MergeState.const_25))
            {
                merged.method_73(style.method_72());
            }
            if (style.method_55(MergeState.const_26))
            {
                merged.method_71(style.method_70());
            }
            if (style.method_55(MergeState.const_27))
            {
                merged.method_60(style.method_59());
            }
            if (style.method_55(MergeState.const_29))
            {
                merged.method_75(style.method_74());
            }
            if (style.method_55(MergeState.const_30))
            {
                merged.method_94(style.method_93());
            }
            if (style.method_55(MergeState.const_28))
            {
                merged.method_67(style.method_66());
            }
            if (style.method_55(MergeState.const_31))
            {
                merged.method_96(style.method_95());
            }
        }
        if (style.method_37())
        {
            if (style.method_55(MergeState.const_13))
            {
                merged.method_64().method_35(style.method_64().method_34());
            }
            if (style.method_55(MergeState.const_16))
            {
                merged.method_56(MergeState.const_16);
                merged.method_64().class2360_0.method_30(style.method_64().class2360_0);
            }
            if (style.method_55(MergeState.const_15))
            {
                merged.method_64().method_3(style.method_64().method_2());
            }
            if (style.method_55(MergeState.const_14))
            {
                merged.method_64().method_33(style.method_64().method_32());
            }
            if (style.method_55(MergeState.const_18))
            {
                merged.method_64().method_9(style.method_64().method_8());
            }
            if (style.method_55(MergeState.const_23))
            {
                merged.method_64().method_27(style.method_64().method_26());
                merged.method_64().method_25(style.method_64().method_24());
            }
            if (style.method_55(MergeState.const_12))
            {
                merged.method_64().method_41(style.method_64().method_40());
            }
            if (style.method_55(MergeState.const_20))
            {
                merged.method_64().method_18(style.method_64().method_17());
            }
            if (style.method_55(MergeState.const_19))
            {
                merged.method_64().method_31(style.method_64().method_30());
            }
            if (style.method_55(MergeState.const_17))
            {
                merged.method_64().method_29(style.method_64().method_28());
            }
        }
        // Each flagged border side is taken over only when it differs from the current one; when
        // Shaded() is on, the neighbor across that side gets the same line style on its facing
        // side, as in SetStyle.
        if (style.method_41())
        {
            bool updateNeighbors = workbook.method_34().method_2().Shaded();
            if (style.method_55(MergeState.const_4) && !style.method_13().method_5(PermissionFlags2.Code4)
                .method_11(merged.method_13().method_5(PermissionFlags2.Code4)))
            {
                merged.method_13().method_5(PermissionFlags2.Code4).method_7(style.method_13()
                    .method_5(PermissionFlags2.Code4).method_6());
                merged.method_13().method_5(PermissionFlags2.Code4).class2360_0.method_30(style
                    .method_13().method_5(PermissionFlags2.Code4)
                    .class2360_0);
                // The non-short-circuit & evaluates both operands, which gives the same result as
                // && here.
                if (row > 0 & updateNeighbors)
                {
                    Cell aboveCell = worksheet.GetOrCreateCell(row - 1, column);
                    if (aboveCell != null && aboveCell.HasCalcIndex())
                    {
                        CellFormat5 aboveStyle = aboveCell.CreateStyleContext();
                        BorderFormat topBorder = style.method_13().method_5(PermissionFlags2.Code4);
                        aboveStyle.method_13().method_5(PermissionFlags2.Code8).method_7(topBorder.method_6());
                        if (topBorder.method_6() != 0)
                        {
                            aboveStyle.method_13().method_5(PermissionFlags2.Code8).class2360_0.method_30(topBorder.class2360_0);
                        }
                        aboveCell.SetStyleContext(aboveStyle);
                    }
                }
            }
            if (style.method_55(MergeState.const_5) && !style.method_13().method_5(PermissionFlags2.Code8)
                .method_11(merged.method_13().method_5(PermissionFlags2.Code8)))
            {
                merged.method_13().method_5(PermissionFlags2.Code8).method_7(style.method_13()
                    .method_5(PermissionFlags2.Code8).method_6());
                merged.method_13().method_5(PermissionFlags2.Code8).class2360_0.method_30(style
                    .method_13().method_5(PermissionFlags2.Code8)
                    .class2360_0);
                if (row < 1048575 & updateNeighbors)
                {
                    Cell belowCell = worksheet.GetOrCreateCell(row + 1, column);
                    if (belowCell != null && belowCell.HasCalcIndex())
                    {
                        CellFormat5 belowStyle = belowCell.CreateStyleContext();
                        BorderFormat bottomBorder = style.method_13().method_5(PermissionFlags2.Code8);
                        belowStyle.method_13().method_5(PermissionFlags2.Code4).method_7(bottomBorder.method_6());
                        if (bottomBorder.method_6() != 0)
                        {
                            belowStyle.method_13().method_5(PermissionFlags2.Code4).class2360_0.method_30(bottomBorder.class2360_0);
                        }
                        belowCell.SetStyleContext(belowStyle);
                    }
                }
            }
            if (style.method_55(MergeState.const_2) && !style.method_13().method_5(PermissionFlags2.Code1)
                .method_11(merged.method_13().method_5(PermissionFlags2.Code1)))
            {
                merged.method_13().method_5(PermissionFlags2.Code1).method_7(style.method_13()
                    .method_5(PermissionFlags2.Code1).method_6());
                merged.method_13().method_5(PermissionFlags2.Code1).class2360_0.method_30(style
                    .method_13().method_5(PermissionFlags2.Code1)
                    .class2360_0);
                if (column > 0 & updateNeighbors)
                {
                    Cell leftCell = worksheet.GetOrCreateCell(row, column - 1);
                    if (leftCell != null && leftCell.HasCalcIndex())
                    {
                        CellFormat5 leftStyle = leftCell.CreateStyleContext();
                        BorderFormat leftBorder = style.method_13().method_5(PermissionFlags2.Code1);
                        leftStyle.method_13().method_5(PermissionFlags2.Code2).method_7(leftBorder.method_6());
                        if (leftBorder.method_6() != 0)
                        {
                            leftStyle.method_13().method_5(PermissionFlags2.Code2).class2360_0.method_30(leftBorder.class2360_0);
                        }
                        leftCell.SetStyleContext(leftStyle);
                    }
                }
            }
            if (style.method_55(MergeState.const_3) && !style.method_13().method_5(PermissionFlags2.Code2)
                .method_11(merged.method_13().method_5(PermissionFlags2.Code2)))
            {
                merged.method_13().method_5(PermissionFlags2.Code2).method_7(style.method_13()
                    .method_5(PermissionFlags2.Code2).method_6());
                merged.method_13().method_5(PermissionFlags2.Code2).class2360_0.method_30(style
                    .method_13().method_5(PermissionFlags2.Code2)
                    .class2360_0);
                if (column < 16383 & updateNeighbors)
                {
                    Cell rightCell = worksheet.GetOrCreateCell(row, column + 1);
                    if (rightCell != null && rightCell.HasCalcIndex())
                    {
                        CellFormat5 rightStyle = rightCell.CreateStyleContext();
                        BorderFormat rightBorder = style.method_13().method_5(PermissionFlags2.Code2);
                        rightStyle.method_13().method_5(PermissionFlags2.Code1).method_7(rightBorder.method_6());
                        if (rightBorder.method_6() != 0)
                        {
                            rightStyle.method_13().method_5(PermissionFlags2.Code1).class2360_0.method_30(rightBorder.class2360_0);
                        }
                        rightCell.SetStyleContext(rightStyle);
                    }
                }
            }
            // The Code32 and Code16 borders have no neighbor and are copied whenever flagged.
            if (style.method_55(MergeState.const_10))
            {
                merged.method_13().method_5(PermissionFlags2.Code32).method_7(style.method_13().method_5(PermissionFlags2.Code32)
                    .method_6());
                merged.method_13().method_5(PermissionFlags2.Code32).class2360_0.method_30(style.method_13().method_5(PermissionFlags2.Code32)
                    .class2360_0);
            }
            if (style.method_55(MergeState.const_9))
            {
                merged.method_13().method_5(PermissionFlags2.Code16).method_7(style.method_13().method_5(PermissionFlags2.Code16)
                    .method_6());
                merged.method_13().method_5(PermissionFlags2.Code16).class2360_0.method_30(style.method_13().method_5(PermissionFlags2.Code16)
                    .class2360_0);
            }
        }
        // The number format is copied with method_79, and then method_111 is called with the
        // merged style's own method_112 result.
        if (style.method_35() && style.method_55(MergeState.const_24))
        {
            merged.method_79(style.method_81(), style.method_90());
            merged.method_111(merged.method_112());
        }
        // When this group is present, method_44(true) is set on the merged style before its
        // individual parts are copied.
        if (style.method_43())
        {
            merged.method_44(true);
            if (style.method_55(MergeState.const_33))
            {
                merged.method_11(style.method_10());
            }
            if (style.method_55(MergeState.const_34))
            {
                merged.class2360_1.method_30(style.class2360_1);
                merged.method_56(MergeState.const_34);
            }
            if (style.method_55(MergeState.const_35))
            {
                merged.class2360_0.method_30(style.class2360_0);
                merged.method_56(MergeState.const_35);
            }
        }
        if (style.method_45())
        {
            if (style.method_55(MergeState.const_36))
            {
                merged.method_85(style.method_84());
            }
            if (style.method_55(MergeState.const_37))
            {
                merged.method_92(style.method_91());
            }
        }
        // Only the merged style is registered; the passed style object is not registered.
        recordIndex = worksheet.Workbook().method_110().method_6(merged);
    }
    /// <summary>
    /// Copies the attributes chosen by options from style onto the cell's current style, neighbor
    /// borders included, and registers the result; null resets the cell to its row or column
    /// default.
    /// </summary>
    public virtual void SetStyleWithOptions(CellFormat5 style, StyleOptions options)
    {
        if (style == null)
        {
            recordIndex = -1;
            return;
        }
        if (style.method_14() == null)
        {
            style.method_15(worksheet.Workbook());
        }
        // Starting from GetStyle means borders borrowed from neighbors become part of the stored
        // style.
        CellFormat5 target = GetStyle();
        StringHelper.smethod_28(style, target, options);
        recordIndex = worksheet.Workbook().method_110().method_6(target);
    }
    /// <summary>
    /// Same neighbor-border fill as ApplyNeighborBordersInRange without range limits and without
    /// the column-entry test for the left and right sides; only the sheet's edges at row 0, row
    /// 1048575, column 0 and column 16383 stop a lookup.
    /// </summary>
    private CellFormat5 ApplyNeighborBorders(CellFormat5 style, bool copyOnWrite)
    {
        if (row != 0 && (style.method_12() == null || style.method_13().method_5(PermissionFlags2.Code4).method_6() == 0))
        {
            Row2 aboveRow = worksheet.Rows().method_8(row - 1, true, false);
            if (aboveRow != null && !aboveRow.method_36())
            {
                Cell aboveCell = aboveRow.method_18(column);
                if (aboveCell != null)
                {
                    CellFormat5 aboveStyle = aboveCell.GetStyleContext();
                    if (aboveStyle.method_12() != null && aboveStyle.method_13().method_5(PermissionFlags2.Code8).method_6() != 0)
                    {
                        if (copyOnWrite)
                        {
                            style = new CellFormat5(style.method_14());
                            copyOnWrite = false;
                        }
                        style.method_13().method_5(PermissionFlags2.Code4).method_7(aboveStyle.method_13().method_5(PermissionFlags2.Code8).method_6());
                        style.method_13().method_5(PermissionFlags2.Code4).class2360_0.method_30(aboveStyle.method_13().method_5(PermissionFlags2.Code8).class2360_0);
                    }
                }
            }
        }
        if (row != 1048575 && (style.method_12() == null || style.method_13().method_5(PermissionFlags2.Code8).method_6() == 0))
        {
            Row2 belowRow = worksheet.Rows().method_8(row + 1, true, false);
            if (belowRow != null && !belowRow.method_36())
            {
                Cell belowCell = belowRow.method_18(column);
                if (belowCell != null)
                {
                    CellFormat5 belowStyle = belowCell.GetStyleContext();
                    if (belowStyle.method_12() != null && belowStyle.method_13().method_5(PermissionFlags2.Code4).method_6() != 0)
                    {
                        if (copyOnWrite)
                        {
                            style = new CellFormat5(style.method_14());
                            copyOnWrite = false;
                        }
                        style.method_13().method_5(PermissionFlags2.Code8).method_7(belowStyle.method_13().method_5(PermissionFlags2.Code4).method_6());
                        style.method_13().method_5(PermissionFlags2.Code8).class2360_0.method_30(belowStyle.method_13().method_5(PermissionFlags2.Code4).class2360_0);
                    }
                }
            }
        }
        Row2 currentRow = null;
        int position = -1;
        if (column != 0 && (style.method_12() == null || style.method_13().method_5(PermissionFlags2.Code1).method_6() == 0))
        {
            currentRow = worksheet.Rows().method_8(row, true, false);
            if (currentRow != null)
            {
                position = currentRow.method_15(column, 0, currentRow.method_0() - 1);
                if (position > 0)
                {
                    Cell leftCell = currentRow.method_8(position - 1);
                    if (leftCell.column == column - 1)
                    {
                        CellFormat5 leftStyle = leftCell.GetStyleContext();
                        if (leftStyle.method_12() != null && leftStyle.method_13().method_5(PermissionFlags2.Code2).method_6() != 0)
                        {
                            if (copyOnWrite)
                            {
                                style = new CellFormat5(style.method_14());
                                copyOnWrite = false;
                            }
                            style.method_13().method_5(PermissionFlags2.Code1).method_7(leftStyle.method_13().method_5(PermissionFlags2.Code2).method_6());
                            style.method_13().method_5(PermissionFlags2.Code1).class2360_0.method_30(leftStyle.method_13().method_5(PermissionFlags2.Code2).class2360_0);
                        }
                    }
                }
            }
            else
            {
                position = 0;
            }
        }
        if (column != 16383 && (style.method_12() == null || style.method_13().method_5(PermissionFlags2.Code2).method_6() == 0))
        {
            Cell rightCell = null;
            if (currentRow == null)
            {
                if (position < 0)
                {
                    currentRow = worksheet.Rows().method_8(row, true, false);
                    if (currentRow != null)
                    {
                        position = currentRow.method_15(column + 1, 0, currentRow.method_0() - 1);
                        if (position >= 0)
                        {
                            rightCell = currentRow.method_8(position);
                        }
                    }
                }
            }
            else if (position < 0)
            {
                position = currentRow.method_15(column + 1, 0, currentRow.method_0() - 1);
                if (position >= 0)
                {
                    rightCell = currentRow.method_8(position);
                }
            }
            else
            {
                position++;
                if (position < currentRow.method_0())
                {
                    rightCell = currentRow.method_8(position);
                    if (rightCell.column != column + 1)
                    {
                        rightCell = null;
                    }
                }
            }
            if (rightCell != null)
            {
                CellFormat5 rightStyle = rightCell.GetStyleContext();
                if (rightStyle.method_12() != null && rightStyle.method_13().method_5(PermissionFlags2.Code1).method_6() != 0)
                {
                    if (copyOnWrite)
                    {
                        style = new CellFormat5(style.method_14());
                        copyOnWrite = false;
                    }
                    style.method_13().method_5(PermissionFlags2.Code2).method_7(rightStyle.method_13().method_5(PermissionFlags2.Code1).method_6());
                    style.method_13().method_5(PermissionFlags2.Code2).class2360_0.method_30(rightStyle.method_13().method_5(PermissionFlags2.Code1).class2360_0);
                }
            }
        }
        return style;
    }
    /// <summary>
    /// Resolves the cell's style with the workbook's method_127 style as fallback.
    /// </summary>
    internal CellFormat5 GetStyleContext()
    {
        return ResolveStyleContext(worksheet.Workbook().method_127());
    }
    /// <summary>
    /// Returns the style for the effective index, or fallback when the explicit index is 15, when
    /// the effective index is 15 or negative, or when it is past the end of the style list.
    /// </summary>
    internal CellFormat5 ResolveStyleContext(CellFormat5 fallback)
    {
        // An explicit 15 returns fallback before GetCalcIndex is called, so row and column
        // defaults are not consulted.
        if (recordIndex == 15)
        {
            return fallback;
        }
        int index = GetCalcIndex();
        // An index of the list's Count or more would be out of range, so fallback is used instead.
        if (index != 15 && index >= 0 && index < worksheet.Workbook().method_110().Count)
        {
            return worksheet.Workbook().method_110().method_0(index);
        }
        return fallback;
    }
    /// <summary>
    /// True only when an explicit index is set and it is not 15.
    /// </summary>
    internal bool HasCalcIndex()
    {
        if (recordIndex != -1)
        {
            return recordIndex != 15;
        }
        return false;
    }
    public int GetIndex()
    {
        return GetCalcIndex();
    }
    /// <summary>
    /// Returns the explicit index when one is set; otherwise asks worksheet.method_271 for the row
    /// or column default, and when that gives -1 returns 15.
    /// </summary>
    internal int GetCalcIndex()
    {
        if (recordIndex != -1)
        {
            return recordIndex;
        }
        int index = worksheet.method_271(this, row, column);
        if (index == -1)
        {
            return 15;
        }
        return index;
    }
    internal int GetCalcIndexRaw()
    {
        return recordIndex;
    }
    /// <summary>
    /// Indices at or past the end of the style list are ignored; smaller values, including -1, are
    /// stored.
    /// </summary>
    internal void SetCalcIndex(int index)
    {
        if (index < worksheet.Workbook().method_110().Count)
        {
            recordIndex = index;
        }
    }
    /// <summary>
    /// True when an empty cell adds nothing its row or column would not already give: no explicit
    /// index, or an index equal to the row's (when method_54 holds), to the column's (when
    /// method_18 holds), or to 15. Any cell with a value gives false.
    /// </summary>
    internal bool IsAssignableTo(Row2 rowEntry)
    {
        if (cellValue == null)
        {
            int index = GetCalcIndexRaw();
            if (index == -1)
            {
                return true;
            }
            if (rowEntry != null && rowEntry.method_54())
            {
                return index == rowEntry.method_25();
            }
            // Without a matching row format the column entry is checked, and without a column
            // entry only 15 matches.
            int columnPosition = worksheet.ColumnCollection().method_13(column);
            if (columnPosition != -1)
            {
                ColumnInfo columnInfo = worksheet.ColumnCollection().method_8(columnPosition);
                if (columnInfo.method_18())
                {
                    return index == columnInfo.method_9();
                }
                return index == 15;
            }
            return index == 15;
        }
        return false;
    }
    /// <summary>
    /// Evaluates node for this cell and stores the result. The cell is pushed with method_44 and
    /// set to state 1 while GetBelow runs, so a reference back to it is caught as circular. With
    /// context.bool_1 set, a FormulaException or other exception is logged, the cell is marked 2
    /// and the previous cached value is kept; Exception13 is always thrown on.
    /// </summary>
    internal void CalculateFormulaValue(IGridRange node, EvaluationContext context, bool copyContext)
    {
        // A null or locked node is not evaluated and goes directly to StoreCalculatedValue, which
        // stores object_3 for null.
        if (node != null && !node.GetIsLocked())
        {
            // With copyContext, a new context built from the given one is prepared for this cell,
            // so the caller's context keeps its position.
            if (copyContext)
            {
                context = new EvaluationContext(context);
                PrepareEvaluation(context);
            }
            if (context.bool_1)
            {
                try
                {
                    context.method_44(this);
                    SetFormulaState(1);
                    node = node.GetBelow(context);
                    context.method_45();
                }
                catch (Exception13 ex)
                {
                    throw ex;
                }
                catch (FormulaException formulaEx)
                {
                    // ErrorCode2.const_5 failures, the kind used for circular references, are
                    // logged with their own message; others get a message with the code, the text
                    // and the cell's sheet and address.
                    if (formulaEx.method_0() == ErrorCode2.const_5)
                    {
                        DiagnosticLog.smethod_3(formulaEx.Message);
                    }
                    else
                    {
                        DiagnosticLog.smethod_3("CellsException[Code:" + formulaEx.method_0() + ",Message:" + formulaEx.Message + "] for Cell[" + GetWorkbookSheet().method_19() + "!" + GetAddress() + "]");
                    }
                    // The method returns here without storing, so the cell keeps its previous
                    // cached value and counts as calculated.
                    SetFormulaState(2);
                    context.method_45();
                    return;
                }
                catch (Exception otherEx)
                {
                    DiagnosticLog.smethod_3("Error in calculating Cell[" + GetWorkbookSheet().method_19() + "!" + GetAddress() + "]: " + DiagnosticLog.smethod_1(otherEx));
                    SetFormulaState(2);
                    context.method_45();
                    return;
                }
            }
            else
            {
                // Without bool_1 there is no catch, so any exception from GetBelow reaches the
                // caller.
                context.method_44(this);
                SetFormulaState(1);
                node = node.GetBelow(context);
                context.method_45();
            }
        }
        StoreCalculatedValue(node);
    }
    /// <summary>
    /// Marks the cell calculated (state 2) and writes node's value into the cached result, so the
    /// cell must hold a CellFormula. Null gives object_3, an infinite or NaN number gives "#NUM!",
    /// the error const_1 gives "#N/A", other errors their text from ErrorCodeConverter.smethod_5,
    /// and other nodes their GetValue.
    /// </summary>
    private void StoreCalculatedValue(IGridRange node)
    {
        SetFormulaState(2);
        CellFormula formula = (CellFormula)cellValue;
        // The state is set first, so the cell counts as calculated even when node is null.
        if (node == null)
        {
            formula.object_0 = UnitConversion.object_3;
            return;
        }
        CellKind3 kind = node.GetCellStyleKind();
        switch (kind)
        {
            case CellKind3.const_3:
                {
                    double number = ((NumberNode)node).method_0();
                    // Infinite and NaN results cannot be stored as numbers and become the "#NUM!"
                    // error text.
                    if (!double.IsInfinity(number) && !double.IsNaN(number))
                    {
                        formula.object_0 = number;
                    }
                    else
                    {
                        formula.object_0 = "#NUM!";
                    }
                    break;
                }
            case CellKind3.const_0:
                {
                    ErrorNode errorNode = (ErrorNode)node;
                    if (errorNode.method_0() == FormulaError.const_1)
                    {
                        formula.object_0 = "#N/A";
                    }
                    else
                    {
                        formula.object_0 = ErrorCodeConverter.smethod_5(errorNode.method_0());
                    }
                    break;
                }
            default:
                formula.object_0 = node.GetValue();
                break;
        }
    }
    /// <summary>
    /// True for state 0 or 1 and false for 2; the context is not used.
    /// </summary>
    internal bool IsCalculated(EvaluationContext context)
    {
        byte state = GetFormulaState();
        if (state <= 1)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Checks the state before evaluating: 0 gives true, 2 gives false, and 1 means this cell is
    /// already being evaluated further up the call chain, a circular reference.
    /// </summary>
    internal bool CheckCalculated(EvaluationContext context)
    {
        switch (GetFormulaState())
        {
            // Without bool_1 the circular reference throws; with it, the reference is logged, the
            // cell is marked 2 and false is returned.
            case 1:
                if (!context.bool_1)
                {
                    throw new FormulaException(ErrorCode2.const_5, GetCircularReferenceMessage(this));
                }
                DiagnosticLog.smethod_3(GetCircularReferenceMessage(this));
                SetFormulaState(2);
                return false;
            case 0:
                {
                    return true;
                }
        }
        return false;
    }
    /// <summary>
    /// Gives this cell's value as a tree for other formulas to use. An array master takes its
    /// element from the cached array result; other cells parse their formula. A tree for which
    /// IsFormula(this) holds is given a new CacheEntry, any other tree has its value stored as the
    /// cached result, and without a tree the cell's plain value is wrapped.
    /// </summary>
    internal IGridRange EvaluateOrSkip(EvaluationContext context)
    {
        IGridRange node = null;
        if (IsSharedFormulaMaster())
        {
            Class1873 arrayResult = CalculateArrayFormula(context, false);
            if (arrayResult != null)
            {
                // The element offset is this cell's distance from the area's top-left corner; for
                // an area starting at row 4, column 1, the cell at row 6, column 2 reads element
                // (2, 1).
                node = GetArrayResultElement(arrayResult.interface127_0, context, row - arrayResult.struct80_0.StartRow, column - arrayResult.struct80_0.StartColumn);
                if (node == null)
                {
                    StoreCalculatedValue(node);
                }
            }
        }
        else
        {
            PrepareEvaluation(context);
            node = ParseFormula(context, true);
        }
        if (node != null)
        {
            // A tree for which IsFormula(this) holds is given a new CacheEntry rather than being
            // stored as the result.
            if (node.IsFormula(this))
            {
                node.SetFormat(new CacheEntry());
            }
            else
            {
                StoreCalculatedValue(node);
            }
            return node;
        }
        return FormulaHelpers.WrapValue(GetPlainValue(), context);
    }
    internal IGridRange EvaluateFormulaStatic(EvaluationContext context)
    {
        return FormulaHelpers.WrapValue(GetPlainValue(), context);
    }
    /// <summary>
    /// Points context at this cell: its sheet (switched through method_1 only when it differs), the
    /// cell object, EvalMode.const_0 and the position. int_1 and short_1 are 1 for an array master
    /// and 0 otherwise; CalculateArrayFormula overwrites them afterwards.
    /// </summary>
    internal void PrepareEvaluation(EvaluationContext context)
    {
        // method_1 is called only when the sheet differs, so repeated preparation on one sheet
        // leaves the context's sheet as it is.
        if (context.class1583_0 != worksheet.GetEntry())
        {
            context.method_1(worksheet.GetEntry());
        }
        context.object_0 = this;
        context.enum595_0 = EvalMode.const_0;
        context.int_0 = row;
        context.short_0 = column;
        if (IsSharedFormulaMaster())
        {
            context.int_1 = 1;
            context.short_1 = 1;
        }
        else
        {
            context.int_1 = 0;
            context.short_1 = 0;
        }
    }
    /// <summary>
    /// Turns the formula bytes into a tree without evaluating. The cell's own bytes are tried
    /// first; a single token-1 reference resolves to the header's RangeSource bytes, and a token-2
    /// reference to a TABLE call built from the header's data table; anything else gives null.
    /// </summary>
    private IGridRange ParseFormula(EvaluationContext context, bool resolve)
    {
        if (!HasFormula())
        {
            return null;
        }
        CellFormula formula = (CellFormula)cellValue;
        ReferenceResolver resolver = new ReferenceResolver(context);
        byte[] formulaBytes = formula.byte_0;
        IGridRange node = resolver.method_1(formulaBytes, 0, -1, resolve);
        if (node != null)
        {
            return node;
        }
        TokenReaderBase reader = resolver.method_0();
        reader.vmethod_0(formulaBytes, 0, -1);
        if (reader.method_4())
        {
            byte token = formulaBytes[reader.method_0()];
            // Tokens 1 and 2 are the only single-reference layouts handled; any other first token
            // gives null.
            if (token == 1 || token == 2)
            {
                CellArea header = reader.vmethod_1(context);
                // A header reference followed by more tokens gives null, as in CalculateCell.
                if (reader.method_4())
                {
                    return null;
                }
                Cell headerCell = worksheet.GetOrCreateCell(header.method_3(), header.method_7());
                if (headerCell != null)
                {
                    if (token == 1)
                    {
                        if (headerCell.HasFormula())
                        {
                            RangeSource source = headerCell.GetFormulaObject();
                            if (source != null)
                            {
                                return resolver.method_1(source.method_7(), 0, -1, resolve);
                            }
                        }
                    }
                    else if (headerCell.GetFormulaTable() != null)
                    {
                        DataTableFormula table = headerCell.GetFormulaTable();
                        // The TABLE call always has two arguments; each is a StringNode of the
                        // matching input only when method_10 or method_12 holds, and null
                        // otherwise.
                        FunctionCall tableCall = new FunctionCall(FunctionDefinition.smethod_2("TABLE"));
                        IGridRange[] arguments = new IGridRange[2];
                        if (table.method_10())
                        {
                            arguments[0] = new StringNode(table.method_13());
                        }
                        if (table.method_12())
                        {
                            arguments[1] = new StringNode(table.method_15());
                        }
                        tableCall.SetArguments(arguments);
                        return tableCall;
                    }
                }
                return null;
            }
        }
        return null;
    }
    /// <summary>
    /// Builds formula text for this cell with a fresh context on its sheet; null when the bytes
    /// cannot be parsed.
    /// </summary>
    internal string GetFormulaText()
    {
        return GetFormulaTextInner(new EvaluationContext(worksheet.GetEntry()));
    }
    /// <summary>
    /// Produces "=" followed by the tree's text; a TABLE call is wrapped in braces, so it reads as
    /// "={" followed by the call and "}".
    /// </summary>
    internal string GetFormulaTextInner(EvaluationContext context)
    {
        PrepareEvaluation(context);
        IGridRange node = ParseFormula(context, false);
        if (node == null)
        {
            return null;
        }
        StringBuilder builder = new StringBuilder();
        builder.Append('=');
        // Only a function-call node (const_7) whose function is named "TABLE" gets the braces.
        if (node.GetCellStyleKind() == CellKind3.const_7 && "TABLE".Equals(((FunctionCall)node).Function().method_0()))
        {
            builder.Append('{');
            node.AppendTo(builder, context);
            builder.Append('}');
        }
        else
        {
            node.AppendTo(builder, context);
        }
        return builder.ToString();
    }
    /// <summary>
    /// Returns the formula text, generating it only when the cached string_1 is null or empty; the
    /// shift and copy methods clear string_1 so the next call regenerates it from the adjusted
    /// bytes.
    /// </summary>
    public string GetFormulaString()
    {
        if (!HasFormula())
        {
            return null;
        }
        // method_34().method_13() is called before the cached text is read.
        worksheet.Workbook().method_34().method_13();
        CellFormula formula = (CellFormula)cellValue;
        if (formula.string_1 == null || formula.string_1 == "")
        {
            formula.string_1 = worksheet.Workbook().method_8().method_2(this);
        }
        return formula.string_1;
    }
    /// <summary>
    /// Replaces the cell's content with a formula parsed from formulaText, trimmed of surrounding
    /// white space; null or empty text only clears the cell.
    /// </summary>
    public void SetFormulaString(string formulaText)
    {
        ClearContent();
        if (formulaText != null && formulaText != "")
        {
            worksheet.Workbook().method_92().method_4(this, formulaText.Trim(), 0, true);
        }
        // When the workbook flag method_34().bool_2 is set, the cell is handed to class2248_0, the
        // same step the other formula setters take.
        if (worksheet.Workbook().method_34().bool_2)
        {
            worksheet.Workbook().method_34().class2248_0.method_3(this);
        }
    }
    /// <summary>
    /// Returns formula text without calling method_34().method_13() and without caching; when the
    /// formula has no bytes, the stored string_1 from SetFormulaSource is returned.
    /// </summary>
    internal string GetFormulaStringNoEval()
    {
        if (!HasFormula())
        {
            return null;
        }
        CellFormula formula = (CellFormula)cellValue;
        if (formula.byte_0 == null)
        {
            return formula.string_1;
        }
        return worksheet.Workbook().method_8().method_2(this);
    }
    /// <summary>
    /// When the setting Flagged() is on, the text is parsed into bytes; otherwise it is stored
    /// unparsed with "=" in front, so "SUM(A1)" becomes "=SUM(A1)" with no bytes. Either way the
    /// exact text is kept in formulaSource, and the cell is not cleared first.
    /// </summary>
    internal void SetFormulaSource(string formulaText)
    {
        if (worksheet.Workbook().method_34().method_2()
            .Flagged())
        {
            worksheet.Workbook().method_92().method_4(this, formulaText.Trim(), 0, false);
        }
        else
        {
            // This formula has no bytes, so calculation finds nothing to resolve and
            // GetFormulaStringNoEval returns the stored text.
            CellFormula formula = new CellFormula();
            formula.string_1 = "=" + formulaText;
            cellValue = formula;
        }
        formulaSource = formulaText;
    }
    /// <summary>
    /// Prefers the exact text from SetFormulaSource and otherwise regenerates formula text.
    /// </summary>
    internal string GetSourceText()
    {
        if (formulaSource == null)
        {
            return GetFormulaStringNoEval();
        }
        return formulaSource;
    }
    /// <summary>
    /// Returns formula text produced by ReferenceTextParser.smethod_5, after the same method_13
    /// call as GetFormulaString; null for non-formula cells.
    /// </summary>
    public string GetFormulaA1()
    {
        if (!HasFormula())
        {
            return null;
        }
        worksheet.Workbook().method_34().method_13();
        return ReferenceTextParser.smethod_5(this);
    }
    /// <summary>
    /// Converts the text with ReferenceTextParser.smethod_13, passing this cell's row and column,
    /// then stores it as with SetFormulaString.
    /// </summary>
    public void SetFormulaR1C1(string formulaText)
    {
        string text = ReferenceTextParser.smethod_13(formulaText, row, column);
        SetFormulaString(text);
    }
    /// <summary>
    /// Parses formula text into the cell without ClearContent and without handing the cell to
    /// class2248_0; null or empty text does nothing.
    /// </summary>
    internal void SetFormulaTrimmed(string formulaText)
    {
        if (formulaText != null && formulaText != "")
        {
            worksheet.Workbook().method_92().method_4(this, formulaText.Trim(), 0, true);
        }
    }
    /// <summary>
    /// Runs CellUtil.smethod_19 over the formula's effective bytes: the header's RangeSource bytes
    /// when the cell's bytes are a reference to a header (method_13(1, ...)), otherwise its own.
    /// </summary>
    public bool IsArrayReference()
    {
        int headerRow = 0;
        int headerColumn = 0;
        if (HasFormula())
        {
            worksheet.Workbook().method_34().method_13();
            byte[] formulaBytes = GetFormulaBytes();
            if (worksheet.Workbook().method_92().method_13(1, formulaBytes))
            {
                worksheet.Workbook().method_92().method_14(formulaBytes, out headerRow, out headerColumn);
                Cell headerCell = worksheet.GetOrCreateCell(headerRow, headerColumn);
                if (headerCell != null)
                {
                    return CellUtil.smethod_19(headerCell.GetFormulaObject().method_7(), -1, -1, worksheet.Workbook());
                }
            }
            else
            {
                return CellUtil.smethod_19(formulaBytes, -1, -1, worksheet.Workbook());
            }
        }
        return false;
    }
    /// <summary>
    /// Collects the references found in the formula bytes into a new ReferenceTracker, using this
    /// cell's position, worksheet and sheet name; null for non-formula cells.
    /// </summary>
    internal ReferenceTracker GetFormulaTokens()
    {
        if (!HasFormula())
        {
            return null;
        }
        worksheet.Workbook().method_34().method_13();
        byte[] formulaBytes = GetFormulaBytes();
        ReferenceTracker tracker = new ReferenceTracker();
        CellUtil.smethod_17(formulaBytes, -1, -1, row, column, worksheet.Workbook(), worksheet, tracker, false, null, worksheet.GetEntry().method_19());
        return tracker;
    }
    /// <summary>
    /// Delegates to the worksheet, which searches by this cell's position; recursive is passed
    /// through.
    /// </summary>
    public Cell[] GetDependentCells(bool recursive)
    {
        return worksheet.FindDependents(recursive, row, column);
    }
    internal byte[] GetFormulaBytes()
    {
        if (HasFormula())
        {
            return ((CellFormula)cellValue).byte_0;
        }
        return null;
    }
    /// <summary>
    /// Turns the cell into a formula with the given bytes when needed and drops the cached text, so
    /// the text is regenerated from these bytes; an existing cached result is kept.
    /// </summary>
    internal void SetFormulaBytes(byte[] formulaBytes)
    {
        if (!HasFormula())
        {
            cellValue = new CellFormula();
        }
        CellFormula formula = (CellFormula)cellValue;
        formula.string_1 = null;
        formula.byte_0 = formulaBytes;
    }
    /// <summary>
    /// Stores formula bytes; a 17-byte header reference (byte 0 is 5 and byte 4 is 1 or 2) is first
    /// turned into the 15-byte form.
    /// </summary>
    internal void SetFormulaBytesOrShared(byte[] formulaBytes)
    {
        if (formulaBytes == null)
        {
            return;
        }
        // The short form gets byte 0 set to 7, keeps byte 4, copies bytes 5 to 8 to the same place
        // and bytes 13 to 14 to places 9 and 10; every other byte is 0. GetSharedFormulaBytes
        // reverses this.
        if (formulaBytes[0] == 5 && (formulaBytes[4] == 1 || formulaBytes[4] == 2))
        {
            byte[] shortened = new byte[15];
            shortened[0] = 7;
            shortened[4] = formulaBytes[4];
            Array.Copy(formulaBytes, 5, shortened, 5, 4);
            Array.Copy(formulaBytes, 13, shortened, 9, 2);
            SetFormulaBytes(shortened);
        }
        else
        {
            SetFormulaBytes(formulaBytes);
        }
    }
    /// <summary>
    /// Returns the width TextUtilities.MeasureStringWidth gives for the display text in the style's
    /// method_62 font.
    /// </summary>
    public int IsDateFormat()
    {
        CellFormat5 style = CreateStyleContext();
        return TextUtilities.MeasureStringWidth(GetDisplayText(), style.method_62());
    }
    /// <summary>
    /// Returns the formula bytes, expanding a short header reference (method_13(1, ...)) into the
    /// 17-byte form; other bytes are returned as they are, and null when the cell has no formula.
    /// </summary>
    internal byte[] GetSharedFormulaBytes()
    {
        byte[] formulaBytes = GetFormulaBytes();
        if (formulaBytes == null)
        {
            return null;
        }
        if (worksheet.Workbook().method_92().method_13(1, formulaBytes))
        {
            // Byte 0 becomes 5, byte 4 becomes 1, bytes 5 to 8 stay in place, byte 9 becomes 4 and
            // bytes 9 and 10 move to 13 and 14; the array is the same size SetFormulaBytesOrShared
            // shortens.
            byte[] expanded = new byte[17];
            expanded[0] = 5;
            expanded[4] = 1;
            Array.Copy(formulaBytes, 5, expanded, 5, 4);
            expanded[9] = 4;
            Array.Copy(formulaBytes, 9, expanded, 13, 2);
            return expanded;
        }
        return formulaBytes;
    }
    /// <summary>
    /// This test and the three that follow return false for a non-formula cell and otherwise defer
    /// to the CellFormula member each one calls.
    /// </summary>
    internal bool HasSharedFormula()
    {
        if (HasFormula())
        {
            return ((CellFormula)cellValue).method_10();
        }
        return false;
    }
    /// <summary>
    /// Returns the area of the array formula this master belongs to, from its own RangeSource or
    /// from the header its bytes point to; a cell that is not a master gives the default CellArea2.
    /// </summary>
    internal CellArea2 GetSharedFormulaRange()
    {
        if (!IsSharedFormulaMaster())
        {
            return default(CellArea2);
        }
        CellFormula formula = (CellFormula)cellValue;
        if (formula.method_0() != null)
        {
            return formula.method_0().method_1();
        }
        byte[] formulaBytes = formula.byte_0;
        int headerRow;
        int headerColumn;
        worksheet.Workbook().method_92().method_14(formulaBytes, out headerRow, out headerColumn);
        // The header is fetched with FetchCellOrNull and must hold a CellFormula with a
        // RangeSource for this lookup to succeed.
        formula = (CellFormula)worksheet.FetchCellOrNull(headerRow, headerColumn, false).cellValue;
        return formula.method_0().method_1();
    }
    internal bool IsArrayFormula()
    {
        if (HasFormula())
        {
            return ((CellFormula)cellValue).method_11();
        }
        return false;
    }
    internal bool IsSharedFormulaMaster()
    {
        if (HasFormula())
        {
            return ((CellFormula)cellValue).method_8();
        }
        return false;
    }
    internal bool HasSharedReferences()
    {
        if (HasFormula())
        {
            return ((CellFormula)cellValue).method_13(worksheet);
        }
        return false;
    }
    public bool IsSharedFormulaMember()
    {
        if (HasFormula())
        {
            return ((CellFormula)cellValue).method_12(worksheet);
        }
        return false;
    }
    /// <summary>
    /// Reads the header position from the formula bytes and returns that cell as FetchCellOrNull
    /// gives it.
    /// </summary>
    internal Cell GetReferencedCell()
    {
        int headerRow;
        int headerColumn;
        worksheet.Workbook().method_92().method_14(GetFormulaBytes(), out headerRow, out headerColumn);
        return worksheet.FetchCellOrNull(headerRow, headerColumn, false);
    }
    /// <summary>
    /// When this cell's bytes point to a header whose RangeSource has method_3 false, the header's
    /// RefreshSharedFormula is run, which rewrites the bytes of the range's members.
    /// </summary>
    internal void ResetSharedFormula()
    {
        if (HasFormula())
        {
            CellFormula formula = (CellFormula)cellValue;
            byte[] formulaBytes = formula.byte_0;
            if (worksheet.Workbook().method_92().method_13(1, formulaBytes))
            {
                int headerRow = 0;
                int headerColumn = 0;
                worksheet.Workbook().method_92().method_14(formulaBytes, out headerRow, out headerColumn);
                Cell headerCell = worksheet.GetOrCreateCell(headerRow, headerColumn);
                if (headerCell != null && headerCell.HasFormula())
                {
                    formula = (CellFormula)headerCell.cellValue;
                    if (formula.method_0() != null && !formula.method_0().method_3())
                    {
                        headerCell.RefreshSharedFormula();
                    }
                }
            }
        }
    }
    /// <summary>
    /// Enters one formula into a block of rowCount by columnCount cells starting at this cell. This
    /// cell gets the parsed formula and every other cell gets its own copy of the same bytes with
    /// the same text; all are marked with method_9(true), and each other cell is handed to
    /// class2248_0 when bool_2 is set.
    /// </summary>
    internal void FillFormulaRange(string formulaText, int rowCount, int columnCount)
    {
        if (rowCount <= 0 || columnCount <= 0)
        {
            throw new ArgumentOutOfRangeException();
        }
        // StringHelper.smethod_32 is called with the block's last row and column before anything
        // is cleared.
        StringHelper.smethod_32(row + rowCount - 1, column + columnCount - 1);
        ClearContent();
        string text = formulaText.Trim();
        worksheet.Workbook().method_92().method_6(this, text, rowCount, columnCount);
        // The bytes are read after parsing, since method_6 replaces cellValue with the new
        // formula.
        byte[] formulaBytes = ((CellFormula)cellValue).byte_0;
        ((CellFormula)cellValue).method_9(true);
        for (int i = row; i < row + rowCount; i++)
        {
            for (int j = column; j < column + columnCount; j++)
            {
                if (i != row || j != column)
                {
                    Cell target = worksheet.FetchCellOrNull(i, j, false);
                    target.ClearContent();
                    // Each cell gets its own copy so that later in-place edits to one cell's
                    // bytes, such as reference shifts, do not reach the others.
                    byte[] copy = new byte[formulaBytes.Length];
                    Array.Copy(formulaBytes, copy, formulaBytes.Length);
                    target.cellValue = new CellFormula(text, copy, null);
                    ((CellFormula)target.cellValue).method_9(true);
                    if (target.worksheet.Workbook().method_34().bool_2)
                    {
                        target.worksheet.Workbook().method_34().class2248_0.method_3(target);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Turns a rowCount by columnCount block starting at this cell into a data table whose header
    /// is this cell. This cell gets new bytes from method_3(2, row, column) and a DataTableFormula
    /// covering the block; the other cells get copies of those bytes with no text and no data
    /// table.
    /// </summary>
    internal void SetArrayFormula(int rowCount, int columnCount, bool twoInputs, bool unused, string rowInput, string columnInput, bool flagA, bool flagB)
    {
        ClearContent();
        // The bytes come from the workbook's method_92().method_0().method_3 with 2 and this
        // cell's position.
        byte[] formulaBytes = worksheet.Workbook().method_92().method_0().method_3(2, row, column);
        CellFormula formula = new CellFormula(null, formulaBytes, null);
        cellValue = formula;
        DataTableFormula table = new DataTableFormula();
        CellArea2 area = default(CellArea2);
        area.StartRow = row;
        area.EndRow = row + rowCount - 1;
        area.StartColumn = column;
        area.EndColumn = column + columnCount - 1;
        table.struct80_0 = area;
        formula.method_3(table);
        table.method_5(flagA);
        table.method_7(flagB);
        // With two inputs, both method_14 and method_16 receive an input; with one input, only
        // method_16 does, from rowInput.
        if (twoInputs)
        {
            table.method_9(true);
            table.method_14(rowInput);
            table.method_16(columnInput);
        }
        else if (table.method_12())
        {
            // With a single input, method_11 is set to the opposite of what method_12 reports on
            // the new table.
            table.method_9(false);
            table.method_11(false);
            table.method_16(rowInput);
        }
        else
        {
            table.method_9(false);
            table.method_11(true);
            table.method_16(rowInput);
        }
        for (int i = row; i < row + rowCount; i++)
        {
            for (int j = column; j < column + columnCount; j++)
            {
                // Every cell of the block other than the header is cleared and given a private
                // copy of the header's bytes.
                if (i != row || j != column)
                {
                    Cell target = worksheet.FetchCellOrNull(i, j, false);
                    target.ClearContent();
                    byte[] copy = new byte[formulaBytes.Length];
                    Array.Copy(formulaBytes, copy, formulaBytes.Length);
                    target.cellValue = new CellFormula(null, copy, null);
                    if (target.worksheet.Workbook().method_34().bool_2)
                    {
                        target.worksheet.Workbook().method_34().class2248_0.method_3(target);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Ends an array formula. Every formula cell in the area either becomes a plain value equal to
    /// its calculated value, or, with keepFormula, keeps a formula: its RangeSource is removed,
    /// method_9 is cleared and it receives the shared formula bytes. Cells that are not masters,
    /// and masters without a RangeSource, are left unchanged.
    /// </summary>
    public void ClearArrayFormula(bool keepFormula)
    {
        if (!IsSharedFormulaMaster())
        {
            return;
        }
        RangeSource source = null;
        CellFormula formula = (CellFormula)cellValue;
        // A member without its own RangeSource finds it through the header its bytes point to.
        if (formula.method_0() != null)
        {
            source = formula.method_0();
        }
        else
        {
            byte[] formulaBytes = formula.byte_0;
            int headerRow;
            int headerColumn;
            worksheet.Workbook().method_92().method_14(formulaBytes, out headerRow, out headerColumn);
            formula = (CellFormula)worksheet.FetchCellOrNull(headerRow, headerColumn, false).cellValue;
            source = formula.method_0();
        }
        if (source == null)
        {
            return;
        }
        CellArea2 area = source.method_1();
        // Row and cell lookups use method_8 and method_14 with (true, true), and a missing row or
        // cell is skipped.
        for (int i = area.StartRow; i <= area.EndRow; i++)
        {
            Row2 rowEntry = worksheet.Rows().method_8(i, true, true);
            if (rowEntry == null)
            {
                continue;
            }
            for (int j = area.StartColumn; j <= area.EndColumn; j++)
            {
                Cell target = rowEntry.method_14(j, true, true);
                if (target == null || !target.HasFormula())
                {
                    continue;
                }
                // Without keepFormula, SetObjectValue clears the formula and stores the value
                // GetEvaluatedValue returns.
                if (!keepFormula)
                {
                    target.SetObjectValue(target.GetEvaluatedValue());
                    continue;
                }
                // The formula reference is reused for each target cell; the RangeSource was
                // captured earlier, so it is still available after the header's own RangeSource is
                // removed.
                formula = (CellFormula)target.cellValue;
                formula.method_1(null);
                formula.method_9(false);
                formula.byte_0 = source.method_7();
            }
        }
    }
    /// <summary>
    /// True when the sheet has a table with a header row whose data range starts on the row after
    /// this cell, that is, when this cell is on a table's header row.
    /// </summary>
    internal bool IsInTable()
    {
        if (GetWorkbookSheet().method_50() != null && GetWorkbookSheet().method_50().Count != 0)
        {
            foreach (ListObject2 table in GetWorkbookSheet().method_50())
            {
                if (table.HasHeaderRow() && table.GetDataRange().FirstRow() == GetRow() + 1)
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Applies a paste or fill operation to this cell, with mode choosing what is taken from
    /// source. Without a source, a cell on a table header row is left alone, and the other modes
    /// clear the content and/or reset the style index. With a source, the mode decides whether
    /// value, style, or both are copied, and whether formula references are shifted by the distance
    /// between the two cells.
    /// </summary>
    internal void NotifyChanged(Cell source, FilterMode2 mode)
    {
        // A null source on a table header row changes nothing, whatever the mode.
        if (IsInTable() && source == null)
        {
            return;
        }
        // The modes listed as const_1, const_0, const_5, const_8, const_6, const_9 and const_13
        // clear content and reset the index; const_4 only resets the index; the rest do nothing.
        if (source == null)
        {
            switch (mode)
            {
                default:
                    return;
                case FilterMode2.const_1:
                    ClearContent();
                    recordIndex = -1;
                    return;
                case FilterMode2.const_4:
                    recordIndex = -1;
                    return;
                case FilterMode2.const_0:
                case FilterMode2.const_5:
                case FilterMode2.const_8:
                    ClearContent();
                    recordIndex = -1;
                    return;
                case FilterMode2.const_6:
                case FilterMode2.const_9:
                case FilterMode2.const_13:
                    ClearContent();
                    recordIndex = -1;
                    return;
                case FilterMode2.const_2:
                case FilterMode2.const_3:
                case FilterMode2.const_7:
                case FilterMode2.const_10:
                case FilterMode2.const_11:
                case FilterMode2.const_12:
                    return;
            }
        }
        bool adjustFormula = false;
        switch (mode)
        {
            // On a table header row the cell's table column is given the source's value as text
            // instead of being copied into; elsewhere the cell is copied fully with CopyFrom.
            case FilterMode2.const_0:
                if (IsInTable())
                {
                    if (source.GetEvaluatedValue() != null)
                    {
                        int tableIndex;
                        // Finds the first table whose column span includes this cell's column;
                        // none found ends the handling with no change.
                        for (tableIndex = 0; tableIndex < GetWorkbookSheet().method_50().Count && (GetWorkbookSheet().method_50().method_3(tableIndex).GetLeft() > GetColumn() || GetWorkbookSheet().method_50().method_3(tableIndex).GetRight() < GetColumn()); tableIndex++)
                        {
                        }
                        if (tableIndex >= GetWorkbookSheet().method_50().Count)
                        {
                            break;
                        }
                        int columnIndex;
                        // Finds the table column whose method_9 equals this cell's column, and
                        // passes the source value's text to its method_4.
                        for (columnIndex = 0; columnIndex < GetWorkbookSheet().method_50().method_3(tableIndex).GetColumns().Count && GetWorkbookSheet().method_50().method_3(tableIndex).GetColumns().method_2(columnIndex)
                                .method_9() != GetColumn(); columnIndex++)
                        {
                        }
                        if (columnIndex >= GetWorkbookSheet().method_50().method_3(tableIndex).GetColumns().Count)
                        {
                            break;
                        }
                        GetWorkbookSheet().method_50().method_3(tableIndex).GetColumns().method_2(columnIndex)
                            .method_4(source.GetEvaluatedValue().ToString());
                    }
                }
                else
                {
                    CopyFrom(source);
                }
                break;
            // Copies the value, then copies onto the cell's current style the twelve attributes
            // turned on in options, leaving the rest as they are.
            case FilterMode2.const_1:
                {
                    CopyFromCell(source);
                    CellFormat5 style = GetStyle();
                    StyleOptions options = new StyleOptions();
                    options.method_35(true);
                    options.method_17(true);
                    options.method_51(true);
                    options.method_53(true);
                    options.method_55(true);
                    options.method_37(true);
                    options.method_39(true);
                    options.method_41(true);
                    options.method_43(true);
                    options.method_47(true);
                    options.method_49(true);
                    options.method_45(true);
                    StringHelper.smethod_28(source.GetStyle(), style, options);
                    SetStyleContext(style);
                    break;
                }
            // Style only: within one workbook the source's effective index is copied directly;
            // across workbooks the source style is registered in this workbook.
            case FilterMode2.const_4:
                if (source.worksheet.Workbook() != worksheet.Workbook())
                {
                    SetStyleContext(source.GetStyleContext());
                }
                else
                {
                    recordIndex = source.GetCalcIndex();
                }
                break;
            // Copies the value and then shifts the formula's references by the distance from the
            // source.
            case FilterMode2.const_5:
                CopyFromCell(source);
                adjustFormula = source.HasFormula();
                break;
            // Copies the value and one style attribute (method_35 in the options), then shifts
            // references.
            case FilterMode2.const_6:
                {
                    CopyFromCell(source);
                    StyleOptions options2 = new StyleOptions();
                    options2.method_35(true);
                    CellFormat5 style2 = GetStyle();
                    StringHelper.smethod_28(source.GetStyle(), style2, options2);
                    SetStyleContext(style2);
                    adjustFormula = source.HasFormula();
                    break;
                }
            // Stores only the source's calculated value, so a formula becomes a plain value.
            case FilterMode2.const_8:
                SetObjectValue(source.GetEvaluatedValue());
                break;
            // Copies only the one style attribute selected by method_35, without touching the
            // value.
            case FilterMode2.const_9:
                {
                    StyleOptions options3 = new StyleOptions();
                    options3.method_35(true);
                    CellFormat5 style3 = GetStyle();
                    StringHelper.smethod_28(source.GetStyle(), style3, options3);
                    SetStyleContext(style3);
                    break;
                }
            // Copies the value and the whole style, without shifting references.
            case FilterMode2.const_13:
                CopyFromCell(source);
                if (source.worksheet.Workbook() != worksheet.Workbook())
                {
                    SetStyleContext(source.GetStyleContext());
                }
                else
                {
                    recordIndex = source.GetCalcIndex();
                }
                break;
        }
        // References are shifted only when the cell really moved; for example, a copy from row 2,
        // column 1 to row 5, column 3 shifts rows by 3 and columns by 2.
        if (adjustFormula && HasFormula() && (source.row != row || source.column != column))
        {
            CellFormula formula = (CellFormula)cellValue;
            CellUtil.smethod_9(worksheet.Workbook(), row, row - source.row, source.row, column, column - source.column, source.column, formula
                .byte_0, -1, -1);
            if (formula.method_0() != null)
            {
                formula.method_0().method_12(worksheet.GetEntry(), worksheet == source.worksheet, source.GetFormulaObject().method_1(), row, column);
            }
        }
    }
    /// <summary>
    /// Copies value and style from source and shifts formula references by the distance between the
    /// two cells; copying a cell onto itself does nothing.
    /// </summary>
    public void CopyFrom(Cell source)
    {
        if (this == source)
        {
            return;
        }
        worksheet.Workbook().method_34().method_13();
        ClearContent();
        // A source with shared references runs ResetSharedFormula first, which may rewrite the
        // bytes of the range's members from the header before they are copied.
        if (source.HasSharedReferences())
        {
            source.ResetSharedFormula();
        }
        CopyFromCellInternal(source);
        // Non-formula values need no reference shift and are not handed to class2248_0.
        if (!HasFormula())
        {
            return;
        }
        if (worksheet.Workbook().method_34().bool_2)
        {
            worksheet.Workbook().method_34().class2248_0.method_3(this);
        }
        // Rows and columns are shifted together, and any RangeSource is told about the move with
        // the source's area and this cell's position.
        if (source.row != row || source.column != column)
        {
            CellFormula formula = (CellFormula)cellValue;
            CellUtil.smethod_9(worksheet.Workbook(), row, row - source.row, source.row, column, column - source.column, source.column, formula
                .byte_0, -1, -1);
            if (formula.method_0() != null)
            {
                formula.method_0().method_12(worksheet.GetEntry(), worksheet == source.worksheet, source.GetFormulaObject().method_1(), row, column);
            }
        }
    }
    internal RangeSource GetFormulaObject()
    {
        if (HasFormula())
        {
            return ((CellFormula)cellValue).method_0();
        }
        return null;
    }
    internal void SetFormulaRowCol(RangeSource source)
    {
        if (HasFormula())
        {
            ((CellFormula)cellValue).method_1(source);
        }
    }
    internal DataTableFormula GetFormulaTable()
    {
        if (HasFormula())
        {
            return ((CellFormula)cellValue).method_2();
        }
        return null;
    }
    internal void SetFormulaTable(DataTableFormula table)
    {
        if (HasFormula())
        {
            ((CellFormula)cellValue).method_3(table);
        }
    }
    /// <summary>
    /// Copies only the value from source, not its style. Text goes through SetFromStringCell when
    /// it is rich and otherwise through SetText of its display text; a formula is rebuilt through
    /// CellFormula.method_16; any other value object is assigned as it is.
    /// </summary>
    internal void CopyFromCell(Cell source)
    {
        ClearContent();
        // The kind const_6 covers plain strings and text holders, so both take the text path.
        if (source.GetValueKindInternal() == CellKind.const_6)
        {
            if (source.HasRichText())
            {
                SetFromStringCell(source, null);
            }
            else
            {
                SetText(source.GetDisplayText());
            }
            return;
        }
        if (source.HasFormula())
        {
            if (worksheet.Workbook().method_34().bool_2)
            {
                worksheet.Workbook().method_34().class2248_0.method_3(this);
            }
            cellValue = new CellFormula();
            ((CellFormula)cellValue).method_16(source, (CellFormula)source.cellValue, this, null);
        }
        else
        {
            // The same value object as in source is assigned to this cell.
            cellValue = source.cellValue;
        }
    }
    /// <summary>
    /// Copies value and style from source. A formula that CellFormula.method_16 cannot rebuild
    /// falls back to the display text for text results, or otherwise to the source's own cellValue
    /// object.
    /// </summary>
    internal void CopyFromCellInternal(Cell source)
    {
        ClearContent();
        if (source.GetValueKindInternal() == CellKind.const_6)
        {
            if (source.HasRichText())
            {
                SetFromStringCell(source, null);
            }
            else
            {
                SetText(source.GetDisplayText());
            }
        }
        else if (source.HasFormula())
        {
            if (worksheet.Workbook().method_34().bool_2)
            {
                worksheet.Workbook().method_34().class2248_0.method_3(this);
            }
            cellValue = new CellFormula();
            // method_16 reports false when it cannot build the formula for this cell, and the
            // fallback below is used.
            if (!((CellFormula)cellValue).method_16(source, (CellFormula)source.cellValue, this, null))
            {
                if (source.GetValueType() == CellValueType.const_5)
                {
                    SetText(source.GetDisplayText());
                }
                else
                {
                    cellValue = source.cellValue;
                }
            }
        }
        else
        {
            cellValue = source.cellValue;
        }
        // Across workbooks the source style is registered in this workbook; within one workbook
        // the effective index is copied, so a default index becomes explicit here.
        if (source.worksheet.Workbook() != worksheet.Workbook())
        {
            SetStyleContext(source.GetStyleContext());
        }
        else
        {
            recordIndex = source.GetCalcIndex();
        }
    }
    /// <summary>
    /// Shares the source's text holder when both cells are in the same workbook and method_5 holds,
    /// counting the extra user in int_0; otherwise builds a new FormulaCell from the text and runs,
    /// and registers it with the worksheet's storage through method_19.
    /// </summary>
    internal void SetFromStringCell(Cell source, CopyContext context)
    {
        FormulaCell richText = (FormulaCell)source.cellValue;
        // int_0 counts the cells sharing this holder; GetStringRuns lowers it when it gives a cell
        // its own copy.
        if (source.worksheet.Workbook() == worksheet.Workbook() && richText.method_5())
        {
            richText.int_0++;
            cellValue = richText;
            return;
        }
        // The new holder starts with the source text and no runs; method_10 fills it from the
        // source holder for this cell.
        FormulaCell copy = new FormulaCell(richText.string_0, null);
        copy.method_10(source, richText, this);
        worksheet.method_6().method_19(copy);
        cellValue = copy;
    }
    /// <summary>
    /// Copies value and style from source under a copy context. With context.bool_0 set, formulas
    /// are rebuilt with CellFormula.method_15 and the raw style index is copied. Otherwise, across
    /// workbooks, formulas are rebuilt with method_16 or replaced by values, and styles are mapped
    /// through context.hashtable_0 so each source index is registered only once per copy.
    /// </summary>
    internal void CopyFromWithContext(Cell source, CopyContext context)
    {
        ClearContent();
        if (source.GetValueKindInternal() == CellKind.const_6)
        {
            if (source.HasRichText())
            {
                SetFromStringCell(source, context);
            }
            else
            {
                SetText(source.GetDisplayText());
            }
        }
        else if (source.HasFormula())
        {
            cellValue = new CellFormula();
            // The cross-workbook branch below decides between rebuilding the formula and storing a
            // value; within one workbook method_15 is used.
            if (!context.bool_0)
            {
                if (source.worksheet.Workbook() != worksheet.Workbook())
                {
                    // When context.method_2() holds and the source formula passes method_14 with
                    // the context's two tables, only the calculated value is stored.
                    if (context.method_2())
                    {
                        if (((CellFormula)source.cellValue).method_14(source.worksheet, source.worksheet.Workbook(), context.hashtable_2, context
                            .hashtable_3))
                        {
                            SetObjectValue(source.GetEvaluatedValue());
                        }
                        else if (!((CellFormula)cellValue).method_16(source, (CellFormula)source.cellValue, this, context))
                        {
                            SetObjectValue(source.cellValue);
                        }
                    }
                    else if (!((CellFormula)cellValue).method_16(source, (CellFormula)source.cellValue, this, context))
                    {
                        // When method_16 fails and either cell is an array reference, the
                        // calculated value is stored; otherwise the source's own cellValue is
                        // passed to SetObjectValue.
                        if (source.IsArrayReference() || IsArrayReference())
                        {
                            SetObjectValue(source.GetEvaluatedValue());
                        }
                        else
                        {
                            SetObjectValue(source.cellValue);
                        }
                    }
                }
                else
                {
                    ((CellFormula)cellValue).method_15((CellFormula)source.cellValue, source.worksheet.Workbook(), worksheet.Workbook(), context);
                }
            }
            else
            {
                ((CellFormula)cellValue).method_15((CellFormula)source.cellValue, source.worksheet.Workbook(), worksheet.Workbook(), context);
            }
        }
        else
        {
            cellValue = source.cellValue;
        }
        // With bool_0 set, or within one workbook, the raw index is copied as it is, including -1.
        if (!context.bool_0)
        {
            if (source.worksheet.Workbook() != worksheet.Workbook())
            {
                // The map is keyed by the source's raw index, so every source cell with the same
                // index, including -1, reuses the first mapping.
                if (context.hashtable_0.Contains(source.recordIndex))
                {
                    recordIndex = (int)context.hashtable_0[source.recordIndex];
                    return;
                }
                int sourceIndex = source.recordIndex;
                CellFormat5 sourceStyle = source.GetStyleContext();
                // No source style leaves this cell without an explicit index.
                if (sourceStyle == null)
                {
                    recordIndex = -1;
                }
                else if ((sourceStyle.method_26() != -1 && sourceStyle.method_26() != 0) || (source.worksheet.Workbook() != worksheet.Workbook() && sourceStyle.method_26() != -1))
                {
                    // Here the workbooks always differ, so any parent index other than -1,
                    // including 0, takes this path; the parent style is registered once and its
                    // new index is recorded in the same table.
                    if (!context.hashtable_0.Contains(sourceStyle.method_26()))
                    {
                        CellFormat5 parentStyle = source.worksheet.Workbook().method_98(sourceStyle.method_26());
                        context.hashtable_0.Add(sourceStyle.method_26(), worksheet.Workbook().method_110()
                            .method_10(parentStyle));
                    }
                    int parentIndex = (int)context.hashtable_0[sourceStyle.method_26()];
                    recordIndex = worksheet.Workbook().method_110().method_4(sourceStyle, parentIndex);
                }
                else
                {
                    recordIndex = worksheet.Workbook().method_111(sourceStyle);
                }
                // Records the mapping so later cells with the same source index skip registration.
                context.hashtable_0[sourceIndex] = recordIndex;
            }
            else
            {
                recordIndex = source.recordIndex;
            }
        }
        else
        {
            // With bool_0 set, the raw index is copied without any mapping.
            recordIndex = source.recordIndex;
        }
    }
    /// <summary>
    /// Returns the cached result of a formula cell or the stored object otherwise, without
    /// unwrapping text holders.
    /// </summary>
    internal object GetRawOrValue()
    {
        if (HasFormula())
        {
            return ((CellFormula)cellValue).object_0;
        }
        return cellValue;
    }
    /// <summary>
    /// Casts the stored value to FormulaCell, which throws when the cell holds anything else.
    /// </summary>
    internal FormulaCell GetStringHolder()
    {
        return (FormulaCell)cellValue;
    }
    /// <summary>
    /// Returns a value for comparing cells: dates and Int32 values become doubles, error strings
    /// become FormulaError values, text holders become their text, and empty or result-less cells
    /// give null.
    /// </summary>
    internal object GetComparableValue()
    {
        if (cellValue == null)
        {
            return null;
        }
        object value = cellValue;
        if (value is CellFormula)
        {
            value = ((CellFormula)value).object_0;
            if (value == null)
            {
                return null;
            }
        }
        switch (Type.GetTypeCode(value.GetType()))
        {
            case TypeCode.DateTime:
                return DateConverter.smethod_15((DateTime)value, worksheet.Workbook().method_34()
                    .method_2()
                    .AutoFit());
            case TypeCode.Double:
                return value;
            case TypeCode.Int32:
                return (double)(int)value;
            case TypeCode.String:
                {
                    bool isError = false;
                    // ErrorCodeConverter.smethod_4 sets isError for error texts; other strings are
                    // returned as they are.
                    FormulaError error = ErrorCodeConverter.smethod_4((string)value, out isError);
                    if (!isError)
                    {
                        return value;
                    }
                    return error;
                }
            default:
                if (value is SharedStringValue)
                {
                    return ((SharedStringValue)value).string_0;
                }
                return value;
        }
    }
    /// <summary>
    /// Only valid on formula cells: for any other cell GetFormulaData returns null and the call
    /// fails.
    /// </summary>
    internal byte GetFormulaState()
    {
        return GetFormulaData().method_4();
    }
    /// <summary>
    /// Does nothing on non-formula cells, so callers may set the state after checking nothing else.
    /// </summary>
    internal void SetFormulaState(byte state)
    {
        if (HasFormula())
        {
            GetFormulaData().method_5(state);
        }
    }
    internal bool GetFormulaFlag()
    {
        return GetFormulaData().method_6();
    }
    internal void SetFormulaFlag(bool value)
    {
        GetFormulaData().method_7(value);
    }
    internal byte GetFormulaExtra()
    {
        return GetFormulaData().byte_1;
    }
    internal void SetFormulaExtra(byte value)
    {
        if (HasFormula())
        {
            GetFormulaData().byte_1 = value;
        }
    }
    internal void SetStringHolder(CellFormula holder)
    {
        cellValue = holder;
    }
    internal void SetRawValue(object value)
    {
        cellValue = value;
    }
    /// <summary>
    /// For a formula cell only the cached result is replaced; any other cell has its whole value
    /// replaced.
    /// </summary>
    internal void SetValueInHolder(object value)
    {
        if (cellValue != null && cellValue is CellFormula)
        {
            ((CellFormula)cellValue).object_0 = value;
        }
        else
        {
            cellValue = value;
        }
    }
    /// <summary>
    /// Stores value as the cached result and returns true when it is unchanged. Null is handled
    /// specially: an empty result becomes 0.0 and a cached double within 1E-05 of zero is kept,
    /// both counting as unchanged. FormulaError values become their text, arrays give their first
    /// element, and an array for a master is spread over its area and reported as changed.
    /// </summary>
    private bool AssignValueIfChanged(object value)
    {
        CellFormula formula = (CellFormula)cellValue;
        bool result = false;
        if (value == null)
        {
            // An empty result becomes 0.0 and counts as unchanged.
            if (formula.object_0 == null)
            {
                formula.object_0 = 0.0;
                return true;
            }
            // A cached result within 1E-05 of zero is kept as it is and counts as unchanged.
            if (formula.object_0 is double && Math.Abs((double)formula.object_0) < 1E-05)
            {
                return true;
            }
            formula.object_0 = value;
        }
        else
        {
            if (value is FormulaError)
            {
                value = ErrorCodeConverter.smethod_5((FormulaError)value);
            }
            else if (value is Array)
            {
                // A master spreads the whole array over its area with ObjectCopier.smethod_2 and
                // reports a change.
                if (IsSharedFormulaMaster())
                {
                    ObjectCopier.smethod_2(value, this);
                    return false;
                }
                value = ((object[][])value)[0][0];
            }
            object newValue = value;
            // Boxed values compare by type and value, so a cached Int32 3 and a new double 3.0
            // count as changed.
            if (newValue.Equals(formula.object_0))
            {
                result = true;
            }
            formula.object_0 = newValue;
        }
        return result;
    }
    /// <summary>
    /// Sets the formula state and stores value as the cached result. Null becomes object_3,
    /// FormulaError values their text, an array for a master is spread over its area, and any other
    /// array gives its first element, with the same null and error handling.
    /// </summary>
    internal void AssignValue(object value, byte state)
    {
        SetFormulaState(state);
        CellFormula formula = (CellFormula)cellValue;
        if (value == null)
        {
            formula.object_0 = UnitConversion.object_3;
            return;
        }
        if (value is FormulaError)
        {
            formula.object_0 = ErrorCodeConverter.smethod_5((FormulaError)value);
            return;
        }
        if (value is Array)
        {
            // Only a master spreads the array; every other cell keeps the first element alone.
            if (IsSharedFormulaMaster())
            {
                ObjectCopier.smethod_2(value, this);
                return;
            }
            object[][] rows = (object[][])value;
            if (rows[0][0] == null)
            {
                formula.object_0 = UnitConversion.object_3;
                return;
            }
            if (rows[0][0] is FormulaError)
            {
                formula.object_0 = ErrorCodeConverter.smethod_5((FormulaError)rows[0][0]);
                return;
            }
            formula.object_0 = rows[0][0];
            return;
        }
        // While the workbook setting Hidden() is on, doubles are passed through the cell's
        // number-format scaling before being stored.
        if (worksheet.Workbook().method_34().method_2()
            .Hidden() && value is double)
        {
            value = ApplyNumberFormatScale((double)value);
        }
        formula.object_0 = value;
    }
    /// <summary>
    /// Returns the value as a user sees it: text holders give their text, formula cells their
    /// cached result, and numbers under a date style a DateTime. Empty cells and formulas without a
    /// result give null.
    /// </summary>
    public object GetEvaluatedValue()
    {
        if (cellValue == null)
        {
            return null;
        }
        if (cellValue is SharedStringValue)
        {
            return ((SharedStringValue)cellValue).string_0;
        }
        object value = cellValue;
        if (value is CellFormula)
        {
            value = ((CellFormula)cellValue).object_0;
            if (value == null)
            {
                return null;
            }
        }
        switch (Type.GetTypeCode(value.GetType()))
        {
            case TypeCode.DateTime:
                return value;
            case TypeCode.Double:
                // Negative doubles under a date style stay numbers; only values of 0 or more are
                // turned into dates.
                if (GetStyleContext().method_112() && (double)value >= 0.0)
                {
                    return DateConverter.smethod_14((double)value, worksheet.Workbook().method_34()
                        .method_2()
                        .AutoFit());
                }
                return value;
            case TypeCode.Int32:
                // Int32 values under a date style are turned into dates without a sign test.
                if (GetStyleContext().method_112())
                {
                    return DateConverter.smethod_14((int)value, worksheet.Workbook().method_34()
                        .method_2()
                        .AutoFit());
                }
                return value;
            default:
                return value;
        }
    }
    public void SetEvaluatedValue(object value)
    {
    }
    public bool HasIndex()
    {
        return HasCalcIndex();
    }
    /// <summary>
    /// Stores text with formatting runs: more than one run makes a new FormulaCell registered with
    /// the worksheet's storage; a single run is applied as the font of the whole cell; no runs
    /// store plain text.
    /// </summary>
    internal void SetStringWithArrays(string text, ArrayList runs)
    {
        if (runs.Count > 1)
        {
            FormulaCell richText = new FormulaCell(text, null);
            richText.method_3(runs);
            worksheet.method_6().method_19(richText);
            cellValue = richText;
            return;
        }
        SetText(text);
        // The single run's font is copied onto the cell's style font, so the whole cell takes that
        // run's formatting.
        if (runs.Count == 1)
        {
            CellRecord run = (CellRecord)runs[0];
            CellFormat5 style = GetStyle();
            style.method_64().method_55(run.method_6());
            SetStyleContext(style);
        }
    }
    /// <summary>
    /// Returns the formatting run for the given start and length, creating it when needed, and
    /// makes sure the cell owns its text holder first so the change does not reach other cells. A
    /// cell that does not hold text throws a FormulaException.
    /// </summary>
    internal CellRecord GetStringRuns(int start, int length)
    {
        if (GetValueKindInternal() != CellKind.const_6)
        {
            throw new FormulaException(ErrorCode2.const_7, "Excepted string value.");
        }
        FormulaCell richText = null;
        // A shared rich holder with other users (int_0 above 1) is copied for this cell and its
        // count lowered; a holder with one user is kept and passed to method_9.
        if (HasRichText())
        {
            richText = (FormulaCell)cellValue;
            if (richText.method_5())
            {
                if (richText.int_0 > 1)
                {
                    FormulaCell copy = new FormulaCell(richText.string_0, null, 1);
                    copy.method_7(richText, this);
                    richText.int_0--;
                    cellValue = copy;
                    richText = copy;
                    worksheet.method_6().method_19(richText);
                }
                else
                {
                    richText.method_9(this);
                }
            }
        }
        else if (cellValue is SharedStringValue)
        {
            // A plain SharedStringValue is released from the storage and replaced with a new
            // FormulaCell holding the same text and an empty run list.
            worksheet.method_6().method_16(cellValue, this);
            richText = new FormulaCell(((SharedStringValue)cellValue).string_0, null, 1);
            richText.method_3(new ArrayList());
            cellValue = richText;
            worksheet.method_6().method_19(richText);
        }
        CellRecord run = new CellRecord(start, length, worksheet.Workbook(), false);
        // An existing run with the same start and length is returned instead of adding a
        // duplicate.
        if (richText != null && richText.method_2() != null)
        {
            ArrayList runs = richText.method_2();
            for (int i = 0; i < runs.Count; i++)
            {
                CellRecord existing = (CellRecord)runs[i];
                if (existing.method_3() == length && existing.method_2() == start)
                {
                    return existing;
                }
            }
            run.method_6().method_55(GetStyleContext().method_64());
            run.method_6().method_70();
            runs.Add(run);
            return run;
        }
        // With no holder, as for a plain string value, the new run is returned without being
        // attached to anything.
        return run;
    }
    /// <summary>
    /// Replaces a rich holder for which method_5 is false with the stored holder at the index
    /// method_24 returns, passing the style font's method_56 value.
    /// </summary>
    internal void ResolveStringRuns()
    {
        if (HasRichText())
        {
            FormulaCell richText = (FormulaCell)cellValue;
            if (!richText.method_5())
            {
                RowStorage storage = worksheet.method_6();
                int index = storage.method_24(richText, GetStyleContext().method_64().method_56(), worksheet.Workbook());
                cellValue = storage.class1568_0[index];
            }
        }
    }
    public bool HasRichText()
    {
        if (cellValue != null && cellValue is SharedStringValue)
        {
            return ((SharedStringValue)cellValue).vmethod_1();
        }
        return false;
    }
    /// <summary>
    /// Copies the holder's run list, as returned by method_11, into an array; null when the cell
    /// has no rich text.
    /// </summary>
    public CellRecord[] GetRichTextRuns()
    {
        if (HasRichText())
        {
            ArrayList runs = ((FormulaCell)cellValue).method_11(worksheet.Workbook(), this);
            CellRecord[] result = new CellRecord[runs.Count];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = (CellRecord)runs[i];
            }
            return result;
        }
        return null;
    }
    /// <summary>
    /// Splits the text into fragments with their fonts: one fragment with the style font for plain
    /// text, or one per run for rich text, where a run without its own font (method_7 null) uses
    /// the style's font.
    /// </summary>
    internal ArrayList GetTextRuns()
    {
        ArrayList fragments = new ArrayList();
        CellFormat5 style = GetStyle();
        if (!HasRichText())
        {
            fragments.Add(new CellFragment
            {
                string_0 = GetDisplayText(),
                class2356_0 = style.method_62()
            });
        }
        else
        {
            FormulaCell richText = (FormulaCell)cellValue;
            ArrayList runs = richText.method_11(worksheet.Workbook(), this);
            for (int i = 0; i < runs.Count; i++)
            {
                CellRecord run = (CellRecord)runs[i];
                fragments.Add(new CellFragment
                {
                    string_0 = richText.string_0.Substring(run.method_2(), run.method_3()),
                    class2356_0 = ((run.method_7() == null) ? style.method_64() : run.method_6())
                });
            }
        }
        return fragments;
    }
    /// <summary>
    /// Like GetTextRuns but plain text uses the formatted text, each fragment gets its own
    /// FontRecord copy, and a rich run containing "・" followed by an ideographic or ordinary space
    /// is split in two.
    /// </summary>
    internal ArrayList GetTextRunsFormatted()
    {
        ArrayList fragments = new ArrayList();
        CellFormat5 style = GetStyleContext();
        if (!HasRichText())
        {
            CellFragment fragment = new CellFragment();
            fragment.string_0 = GetFormattedText();
            FontRecord font = style.method_62();
            if (font != null)
            {
                // A new FontRecord is filled from the style font, so changes to a fragment's font
                // do not reach the style.
                fragment.class2356_0 = new FontRecord(worksheet.Workbook(), null, false);
                fragment.class2356_0.method_55(font);
            }
            fragments.Add(fragment);
        }
        else
        {
            FormulaCell richText = (FormulaCell)cellValue;
            ArrayList runs = richText.method_11(worksheet.Workbook(), this);
            FontRecord defaultFont = style.method_62();
            for (int i = 0; i < runs.Count; i++)
            {
                CellRecord run = (CellRecord)runs[i];
                CellFragment fragment2 = new CellFragment();
                fragment2.string_0 = richText.string_0.Substring(run.method_2(), run.method_3());
                FontRecord runFont = run.method_7();
                if (runFont == null)
                {
                    runFont = defaultFont;
                }
                // Only the first such mark in a run is split: "A・ B" gives "A・" and " B", the mark
                // staying with the first part and the space starting the second; the
                // ideographic-space form is looked for first.
                if (!string.IsNullOrEmpty(fragment2.string_0) && (fragment2.string_0.Contains("・\u3000") || fragment2.string_0.Contains("・ ")))
                {
                    int splitIndex = -1;
                    if (fragment2.string_0.Contains("・\u3000"))
                    {
                        splitIndex = fragment2.string_0.IndexOf("・\u3000");
                    }
                    else
                    {
                        splitIndex = fragment2.string_0.IndexOf("・ ");
                    }
                    string head = fragment2.string_0.Substring(0, splitIndex + 1);
                    string tail = fragment2.string_0.Substring(splitIndex + 1);
                    fragment2.string_0 = head;
                    if (runFont != null)
                    {
                        fragment2.class2356_0 = new FontRecord(worksheet.Workbook(), null, false);
                        fragment2.class2356_0.method_55(runFont);
                    }
                    fragments.Add(fragment2);
                    CellFragment tailFragment = new CellFragment();
                    tailFragment.string_0 = tail;
                    if (runFont != null)
                    {
                        tailFragment.class2356_0 = new FontRecord(worksheet.Workbook(), null, false);
                        tailFragment.class2356_0.method_55(runFont);
                    }
                    fragments.Add(tailFragment);
                }
                else
                {
                    if (runFont != null)
                    {
                        fragment2.class2356_0 = new FontRecord(worksheet.Workbook(), null, false);
                        fragment2.class2356_0.method_55(runFont);
                    }
                    fragments.Add(fragment2);
                }
            }
        }
        return fragments;
    }
    /// <summary>
    /// Adds the references found in the formula's own bytes and in its RangeSource bytes to
    /// references; the cell must hold a CellFormula.
    /// </summary>
    internal void CollectFormulaRefs(Hashtable references)
    {
        CellFormula formula = (CellFormula)cellValue;
        CellUtil.smethod_26(formula.byte_0, -1, -1, references, worksheet.Workbook());
        if (formula.method_0() != null)
        {
            CellUtil.smethod_26(formula.method_0().method_7(), -1, -1, references, worksheet.Workbook());
        }
    }
    /// <summary>
    /// Both lookups go to the worksheet's MergeCollection with this cell's position.
    /// </summary>
    internal bool HasSharedFormulaEntry()
    {
        return worksheet.MergeCollection().method_7(row, column);
    }
    internal CellRange2 GetSharedFormulaEntry()
    {
        return worksheet.MergeCollection().method_8(worksheet, row, column);
    }
    /// <summary>
    /// Linear search of the sheet's method_9 list for the entry at this cell's row and column; null
    /// when none matches.
    /// </summary>
    internal WorksheetCell GetArrayEntry()
    {
        WorksheetCellList cells = worksheet.GetEntry().method_9();
        for (int i = 0; i < cells.Count; i++)
        {
            WorksheetCell entry = cells.GetCellAt(i);
            if (entry.get_Row() == row && entry.get_Column() == column)
            {
                return entry;
            }
        }
        return null;
    }
    internal string GetComment()
    {
        return Class2377.smethod_2(this);
    }
    internal void SetComment(string text)
    {
        Class2377.smethod_8(this, text);
    }
    /// <summary>
    /// Dissolves the array formula this cell heads: the RangeSource is removed, and every formula
    /// cell in its area whose bytes point to this cell gets its own copy of the shared bytes,
    /// adjusted to its position by CellUtil.smethod_27. Cells that are not array formulas are left
    /// unchanged.
    /// </summary>
    internal void RefreshSharedFormula()
    {
        if (!IsArrayFormula())
        {
            return;
        }
        CellFormula formula = (CellFormula)cellValue;
        // The shared bytes and the area are read before the RangeSource is removed, since they are
        // needed after it is gone.
        byte[] sharedBytes = new byte[formula.method_0().method_7().Length];
        Array.Copy(formula.method_0().method_7(), sharedBytes, sharedBytes.Length);
        CellArea2 area = formula.method_0().method_1();
        int startRow = area.StartRow;
        int endRow = area.EndRow;
        int startColumn = area.StartColumn;
        int endColumn = area.EndColumn;
        formula.method_1(null);
        for (int i = startRow; i <= endRow; i++)
        {
            for (int j = startColumn; j <= endColumn; j++)
            {
                Cell target = worksheet.GetOrCreateCell(i, j);
                if (target != null && target.HasFormula())
                {
                    formula = (CellFormula)target.cellValue;
                    // Only cells whose bytes are a header reference (method_13(1, ...)) to this
                    // exact cell are rewritten; other formulas in the area are left as they are.
                    if (worksheet.Workbook().method_92().method_13(1, formula.byte_0))
                    {
                        int headerRow = 0;
                        int headerColumn = 0;
                        worksheet.Workbook().method_92().method_14(formula.byte_0, out headerRow, out headerColumn);
                        if (headerRow == row && headerColumn == column)
                        {
                            byte[] copy = new byte[sharedBytes.Length];
                            Array.Copy(sharedBytes, copy, sharedBytes.Length);
                            CellUtil.smethod_27(copy, -1, -1, target.row, target.column, worksheet.Workbook());
                            formula.byte_0 = copy;
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Like FillFormulaRange but parses through method_8, does not mark cells with method_9 and
    /// does not call StringHelper.smethod_32; this cell and every copy are handed to class2248_0
    /// when bool_2 is set.
    /// </summary>
    internal void FillValueRange(string formulaText, int rowCount, int columnCount)
    {
        if (rowCount <= 0 || columnCount <= 0)
        {
            throw new ArgumentOutOfRangeException();
        }
        ClearContent();
        string text = formulaText.Trim();
        worksheet.Workbook().method_92().method_8(this, text, rowCount, columnCount);
        if (worksheet.Workbook().method_34().bool_2)
        {
            worksheet.Workbook().method_34().class2248_0.method_3(this);
        }
        byte[] formulaBytes = GetFormulaBytes();
        for (int i = row; i < row + rowCount; i++)
        {
            for (int j = column; j < column + columnCount; j++)
            {
                if (i != row || j != column)
                {
                    Cell target = worksheet.FetchCellOrNull(i, j, false);
                    target.ClearContent();
                    byte[] copy = new byte[formulaBytes.Length];
                    Array.Copy(formulaBytes, copy, formulaBytes.Length);
                    target.cellValue = new CellFormula(text, copy, null);
                    if (target.worksheet.Workbook().method_34().bool_2)
                    {
                        target.worksheet.Workbook().method_34().class2248_0.method_3(target);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Parses formulaText for the size of area into this cell, sets its RangeSource's area to area
    /// with method_2 and returns the new bytes; only this cell is changed. For rows 2 to 4 in one
    /// column the size is 3 by 1.
    /// </summary>
    internal byte[] GetFormulaRangeBytes(string formulaText, CellArea2 area)
    {
        int rowCount = area.EndRow - area.StartRow + 1;
        int columnCount = area.EndColumn - area.StartColumn + 1;
        if (rowCount <= 0 || columnCount <= 0)
        {
            throw new ArgumentOutOfRangeException();
        }
        ClearContent();
        worksheet.Workbook().method_92().method_8(this, formulaText.Trim(), rowCount, columnCount);
        CellFormula formula = (CellFormula)cellValue;
        formula.method_0().method_2(area);
        return formula.byte_0;
    }
    /// <summary>
    /// Stores a formula built from a private copy of formulaBytes, with no text and no cached
    /// result.
    /// </summary>
    internal void SetValueBytes(byte[] formulaBytes)
    {
        byte[] copy = new byte[formulaBytes.Length];
        Array.Copy(formulaBytes, copy, formulaBytes.Length);
        cellValue = new CellFormula(null, copy, null);
    }
    internal void ClearCachedText()
    {
        if (cellValue != null && cellValue is CellFormula)
        {
            ((CellFormula)cellValue).string_1 = null;
        }
    }
    /// <summary>
    /// Shows the address, the value type name and, when present, the display value and formula
    /// text.
    /// </summary>
    public override string ToString()
    {
        StringBuilder builder = new StringBuilder();
        builder.Append("MellaRio.Core.Converter.Cell [ ");
        builder.Append(GetAddress());
        builder.Append("; ValueType : ");
        builder.Append(Class2384.smethod_9(GetValueType()));
        if (GetValueType() != CellValueType.const_3)
        {
            builder.Append("; Value : " + GetDisplayText());
        }
        if (HasFormula())
        {
            builder.Append("; Formula:" + GetFormulaString());
        }
        builder.Append(" ]");
        return builder.ToString();
    }
    internal string GetFormattedStringRaw()
    {
        return GetFormattedStringInternal();
    }
    /// <summary>
    /// Removes one key from the workbook dictionary_0: the key of the last entry whose method_4
    /// equals the sheet's class2800_0.string_5 read as an int and whose method_8 equals cell's
    /// address. string_5 must parse as an int, or int.Parse throws.
    /// </summary>
    internal void RemoveCellFromIndex(Cell cell)
    {
        int key = -1;
        foreach (KeyValuePair<int, List<XmlNodeEntry>> item in GetWorkbookSheet().method_8().dictionary_0)
        {
            List<XmlNodeEntry> entries = item.Value;
            for (int i = 0; i < entries.Count; i++)
            {
                XmlNodeEntry entry = entries[i];
                // The break only leaves the inner loop, so the outer loop continues and a later
                // match replaces the key.
                if (entry.method_4() == int.Parse(GetWorkbookSheet().class2800_0.string_5) && cell.GetAddress().Equals(entry.method_8()))
                {
                    key = item.Key;
                    break;
                }
            }
        }
        if (key != -1)
        {
            GetWorkbookSheet().method_8().dictionary_0.Remove(key);
        }
    }
    /// <summary>
    /// Replaces every occurrence of oldValue in the formatted text. With rich text the formatting
    /// runs are moved and resized so each keeps covering its part of the changed text, then text
    /// and runs are stored through SetStringWithArrays. Without rich text the formatted text is
    /// replaced and stored with SetText, so a number ends up as text.
    /// </summary>
    public void ReplaceText(string oldValue, string newValue)
    {
        if (HasRichText())
        {
            ArrayList runs = ((FormulaCell)cellValue).method_11(worksheet.Workbook(), this);
            GetTextRunsFormatted();
            string text = GetFormattedText();
            // Null text or an empty oldValue leaves the cell unchanged.
            if (text == null || string.IsNullOrEmpty(oldValue))
            {
                return;
            }
            int runIndex = 0;
            int searchStart = 0;
            // Each search starts after the last inserted text, so a newValue that contains
            // oldValue is not replaced again.
            while (text.IndexOf(oldValue, searchStart) != -1)
            {
                int position = text.IndexOf(oldValue, searchStart);
                int firstRun = runIndex;
                CellRecord candidate;
                // Skips runs that end at or before the match, so firstRun is the first run
                // reaching past the match start.
                while (firstRun < runs.Count)
                {
                    candidate = (CellRecord)runs[firstRun];
                    if (position < candidate.method_2() + candidate.method_3())
                    {
                        break;
                    }
                    firstRun++;
                }
                runIndex = firstRun;
                string prefix = "";
                if (position != 0)
                {
                    prefix = text.Substring(0, position);
                }
                string suffix = text.Substring(position + oldValue.Length);
                text = prefix + newValue + suffix;
                // Searching continues right after the inserted text in the changed string.
                searchStart = position + newValue.Length;
                int count = runs.Count;
                int current = firstRun;
                while (current < count)
                {
                    CellRecord run = (CellRecord)runs[current];
                    // For runs ending inside or at the match end: the first one keeps its part
                    // before the match and takes in all of newValue; later ones are removed. For
                    // example, runs [0,5) and [5,10) in "helloworld" with "low" at 3 replaced by
                    // "X": overlap is 2, so the first run's length becomes 5 + (1 - 2) = 4,
                    // covering "helX".
                    if (position + oldValue.Length >= run.method_2() + run.method_3())
                    {
                        if (current == firstRun)
                        {
                            int overlap = run.method_2() + run.method_3() - position;
                            run.method_4(run.method_3() + (newValue.Length - overlap));
                        }
                        else
                        {
                            // The removed run's index is stepped back and the count lowered so the
                            // loop does not skip the next run.
                            runs.Remove(run);
                            current--;
                            count--;
                        }
                    }
                    else if (position + oldValue.Length > run.method_2())
                    {
                        // The first run extending past the match end keeps its whole text and
                        // changes length by the length difference.
                        if (current == firstRun)
                        {
                            run.method_4(run.method_3() + (newValue.Length - oldValue.Length));
                        }
                        else
                        {
                            // A later run partly covered by the match loses the covered characters
                            // and moves left; in the example above, the second run gets start 5 +
                            // (1 - 3) + 1 = 4 and length 4, covering "orld" in "helXorld".
                            int overlap2 = position + oldValue.Length - run.method_2();
                            run.method_5(run.method_2() + (newValue.Length - oldValue.Length) + overlap2);
                            run.method_4(run.method_3() - overlap2);
                        }
                    }
                    else
                    {
                        // Runs wholly after the match only move by the length difference.
                        run.method_5(run.method_2() + (newValue.Length - oldValue.Length));
                    }
                    current++;
                }
            }
            SetStringWithArrays(text, runs);
        }
        else if (GetFormattedText() != null)
        {
            // The formatted text is read twice, once for the null test and once for the
            // replacement.
            SetText(GetFormattedText().Replace(oldValue, newValue));
        }
    }
}
