/*
 * Wraps a cell range as a reference operand and turns it into a single value, a per-sheet result
 * or formula text. Every evaluation path starts from GetSheetPosition, which yields null when the
 * range refers to the current sheet. Single-value reads go through ReadClampedCell, which picks
 * the cell lined up with the formula's row or column. ReadCellValue then reads from the current
 * grid, a sheet in the workbook or SheetFormulaResolver. The activeRange field is set by the
 * bool-returning override and read by the element override, which clears it briefly while writing
 * a result back. The StringBuilder override writes the range in A1 or R1C1 form depending on
 * context.aijb.
 */
#region Using

using System.Text;

#endregion

internal class ReferenceToken2 : ArrayValueBase
{
    /// <summary>
    /// Range this token refers to. jdz..jef are its row bounds and jec..jei its column bounds, as
    /// the clamping and cell reads show; all reads and formatting take their bounds from it.
    /// </summary>
    private CellRange formulaContext;
    /// <summary>
    /// Cell set through the bool-returning override. When it is non-null, the element override uses
    /// its row and column (aiqv, airc) in place of the context's aije and aijf.
    /// </summary>
    private Cell3 activeRange;

    public ReferenceToken2(CellRange range)
    {
        formulaContext = range;
    }

    public CellRange Context()
    {
        return formulaContext;
    }

    /// <summary>
    /// True only when a normalized position exists and its ailw differs from context.aijs(). A null
    /// position, meaning the current sheet, gives false.
    /// </summary>
    internal bool IsOtherSheet(FormulaContext context)
    {
        CellPosition position = GetSheetPosition(context);
        if (position != null)
        {
            return position.ailw != context.aijs();
        }
        return false;
    }

    public override DataType __n5feceb66ffc86f38d952786c()
    {
        return DataType.Reference;
    }

    public override object Operand()
    {
        return formulaContext;
    }

    public override ArgumentKind ResolveError(FormulaContext context)
    {
        return ArgumentKind.Value;
    }

    public override byte __n4e07408562bedb8b60ce05c1()
    {
        return 255;
    }

    public override Cell3 ActiveRange()
    {
        return activeRange;
    }

    /// <summary>
    /// Stores the cell for later element reads and always reports success.
    /// </summary>
    public override bool __n5feceb66ffc86f38d952786c(Cell3 cell)
    {
        activeRange = cell;
        return true;
    }

    /// <summary>
    /// A position spanning more than one sheet (ailx differs from aily) cannot give one value, so
    /// it returns xcm at once.
    /// </summary>
    public override ArrayElement __nef2d127de37b942baad06145(FormulaContext context)
    {
        CellPosition position = GetSheetPosition(context);
        if (position != null && position.ailx != position.aily)
        {
            return ErrorConstants.xcm;
        }
        if (activeRange == null)
        {
            return ReadClampedCell(context, position, context.aije, (int)context.aijf, true);
        }
        // When aird is false, the active cell's existing aiqy value is returned and the range is
        // not read.
        if (!activeRange.aird(context))
        {
            return activeRange.aiqy(context);
        }
        // With no explicit sheet, when the active cell's grid owner differs from the context's
        // aijc, the position is rebuilt from that owner's sheet index so the read targets the
        // active cell's sheet.
        if (position == null && activeRange.aiqw().xkj() != context.aijc)
        {
            int sheetIndex = activeRange.aiqw().xkj().fhi();
            position = context.aijn(sheetIndex, sheetIndex);
        }
        ArrayElement result = ReadClampedCell(context, position, activeRange.aiqv(), activeRange.airc(), true);
        // The field is null while aiqu runs and is restored afterwards, so any call that reaches
        // this token during the write-back sees no active cell.
        Cell3 cell = activeRange;
        activeRange = null;
        cell.aiqu(result, context, true);
        activeRange = cell;
        return result;
    }

    /// <summary>
    /// Offsets are added to the range's top-left corner with no bounds check. For example, offsets
    /// (2, 1) on a range starting at row 4, column 3 read row 6, column 4. useCache is false, so
    /// the cell always goes through Evaluator.ztr.
    /// </summary>
    public override ArrayElement __n5feceb66ffc86f38d952786c(int rowOffset, int columnOffset, FormulaContext context)
    {
        return ReadCellValue(context, GetSheetPosition(context), rowOffset + formulaContext.jdz(), columnOffset + formulaContext.jec(), false);
    }

    /// <summary>
    /// A single-cell range always reads its own cell. A single row keeps the caller's column only
    /// if it lies inside the range. For rows 5..5 and columns 2..6, a call with row 10 and column 4
    /// reads (5, 4), while column 8 returns xcn. A taller range needs the row inside its bounds,
    /// and the column too unless the range is one column wide.
    /// </summary>
    private ArrayElement ReadClampedCell(FormulaContext context, CellPosition position, int row, int column, bool useCache)
    {
        if (formulaContext.jdz() == formulaContext.jef())
        {
            if (formulaContext.jec() == formulaContext.jei())
            {
                row = formulaContext.jdz();
                column = formulaContext.jec();
            }
            else
            {
                if (formulaContext.jec() > column || formulaContext.jei() < column)
                {
                    return ErrorConstants.xcn;
                }
                row = formulaContext.jdz();
            }
        }
        else
        {
            if (formulaContext.jdz() > row || formulaContext.jef() < row)
            {
                return ErrorConstants.xcn;
            }
            if (formulaContext.jec() == formulaContext.jei())
            {
                column = formulaContext.jec();
            }
            else if (formulaContext.jec() > column || formulaContext.jei() < column)
            {
                return ErrorConstants.xcn;
            }
        }
        return ReadCellValue(context, position, row, column, useCache);
    }

    /// <summary>
    /// A null position reads the context's own grid. A position with a different ailw is handed to
    /// SheetFormulaResolver. An ailx at or past the sheet count returns xcm before any sheet is
    /// indexed.
    /// </summary>
    private ArrayElement ReadCellValue(FormulaContext context, CellPosition position, int row, int column, bool useCache)
    {
        Cell3 cell;
        if (position == null)
        {
            cell = context.aijc.fez().xks(row, column);
        }
        else
        {
            if (position.ailw != context.aijs())
            {
                return Evaluator.ztr(SheetFormulaResolver.ResolveRange(context.aijp(), position.ailw, position.ailx, row, column), context);
            }
            if (position.ailx >= context.aijp().Count)
            {
                return ErrorConstants.xcm;
            }
            cell = context.aijp().hsk(position.ailx).fez().xks(row, column);
        }
        if (!useCache)
        {
            return Evaluator.ztr(cell, context);
        }
        return ToElement(cell, context);
    }

    /// <summary>
    /// A null cell yields null. zts runs only when airf, context.aijl and aird are all true, and
    /// aiqy is returned afterwards in every case.
    /// </summary>
    private ArrayElement ToElement(Cell3 cell, FormulaContext context)
    {
        if (cell == null)
        {
            return null;
        }
        if (cell.airf() && context.aijl && cell.aird(context))
        {
            Evaluator.zts(cell, context);
        }
        return cell.aiqy(context);
    }

    /// <summary>
    /// The position is dropped only when both ailx and aily equal 65534 and the entry looked up by
    /// ailw has kind SelfReference. Callers treat the resulting null as the current sheet.
    /// </summary>
    private CellPosition GetSheetPosition(FormulaContext context)
    {
        CellPosition position = formulaContext.jdx();
        if (position != null
            && position.ailx == 65534
            && position.aily == 65534
            && context.aijp().htm().abod(position.ailw).axvf() == CellKind.SelfReference)
        {
            position = null;
        }
        return position;
    }

    /// <summary>
    /// Only a position with the same ailw as context.aijs() can be missing, and then only when ailx
    /// is at or past the sheet count. aily is not checked here.
    /// </summary>
    internal bool IsMissingSheet(CellPosition position, FormulaContext context)
    {
        if (position == null)
        {
            return false;
        }
        if (position.ailw != context.aijs())
        {
            return false;
        }
        return position.ailx >= context.aijp().Count;
    }

    /// <summary>
    /// Returns the token itself, so the reference is passed on unresolved unless its sheet is
    /// missing.
    /// </summary>
    public override ArrayElement Evaluate(FormulaContext context)
    {
        if (IsMissingSheet(GetSheetPosition(context), context))
        {
            return ErrorConstants.xcm;
        }
        return this;
    }

    /// <summary>
    /// Value kind returns the range wrapped in spr7355. If normalization dropped the position, a
    /// copy gets the new position through jdy, so the shared range is left unchanged.
    /// </summary>
    public override FormulaResult __n5feceb66ffc86f38d952786c(FormulaContext context, ArgumentKind kind)
    {
        CellPosition position = GetSheetPosition(context);
        if (IsMissingSheet(position, context))
        {
            return new FormulaErrorResult((ArrayElement)ErrorConstants.xcm);
        }
        if (kind == ArgumentKind.Value)
        {
            CellRange range = formulaContext;
            if (position != formulaContext.jdx())
            {
                range = new CellRange(formulaContext);
                range.jdy(position);
            }
            return new spr7355(range);
        }
        // When jea() holds, only the top-left cell is evaluated, using the same three-way sheet
        // choice as ReadCellValue, and the value is wrapped with DataType.Reference.
        if (formulaContext.jea())
        {
            ArrayElement value;
            if (position == null || position == context.aijj)
            {
                value = Evaluator.ztr(context.aijc.fez().xks(formulaContext.jdz(), formulaContext.jec()), context);
            }
            else if (position.ailw != context.aijs())
            {
                value = Evaluator.ztr(SheetFormulaResolver.ResolveRange(context.aijp(), position.ailw, position.ailx, formulaContext.jdz(), formulaContext.jec()), context);
            }
            else
            {
                value = Evaluator.ztr(context.aijp().hsk(position.ailx).fez().xks(formulaContext.jdz(), formulaContext.jec()), context);
            }
            return new FormulaErrorResult(value, DataType.Reference);
        }
        // From here a null position means the context's aijj, so the cache key below is never
        // null.
        if (position == null)
        {
            position = context.aijj;
        }
        // Results are cached per range and position through context.aijn, and a hit is returned
        // without rebuilding.
        FormulaResult result = context.aijn(formulaContext, position);
        if (result != null)
        {
            return result;
        }
        if (position == context.aijj)
        {
            result = CreateSheetResult(context, context.aijc.fez());
            context.aijn(formulaContext, position, result);
            return result;
        }
        // Results for a different ailw are built as spr4894 each time, because null is stored
        // against their key and later lookups miss.
        if (position.ailw != context.aijs())
        {
            result = new spr4894(context, formulaContext);
            context.aijn(formulaContext, position, (FormulaResult)null);
            return result;
        }
        WorkbookContext sheets = context.aijp();
        // One result per sheet from ailx to aily is combined into spr5919. For ailx 2 and aily 4,
        // three results are built.
        if (position.ailx == position.aily)
        {
            result = CreateSheetResult(context, sheets.hsk(position.ailx).fez());
        }
        else
        {
            FormulaResult[] results = new FormulaResult[position.aily - position.ailx + 1];
            for (int i = 0; i < results.Length; i++)
            {
                results[i] = CreateSheetResult(context, sheets.hsk(position.ailx + i).fez());
            }
            result = new spr5919(results, formulaContext.jek(), formulaContext.jej());
        }
        context.aijn(formulaContext, position, result);
        return result;
    }

    /// <summary>
    /// When jek() is not 1, the full bounds go to spr5035. Otherwise only the row at jdz is
    /// fetched. A missing row gives an empty TileSlice sized by jej(), and a present row is sliced
    /// from column jec to jei.
    /// </summary>
    private FormulaResult CreateSheetResult(FormulaContext context, Grid grid)
    {
        if (formulaContext.jek() != 1)
        {
            return new spr5035(context, grid, formulaContext.jdz(), formulaContext.jec(), formulaContext.jef(), formulaContext.jei());
        }
        GridRow row = grid.xkm(formulaContext.jdz());
        if (row == null)
        {
            return new TileSlice((ArrayElement[])null, false, 0, formulaContext.jej(), 0, 1, DataType.Reference);
        }
        return new spr8050(context, row, formulaContext.jec(), formulaContext.jei());
    }

    /// <summary>
    /// The sheet prefix and '!' are written first. Each $ marks an absolute row or column bound in
    /// A1 form, and without a context the plain A1 form at the end is always used.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c(StringBuilder builder, FormulaContext context)
    {
        int stringKey = 12;
        if (formulaContext.jdx() != null)
        {
            if (context == null)
            {
                RefFormatter.xcw(formulaContext.jdx(), builder);
            }
            else
            {
                RefFormatter.xcw(context, formulaContext.jdx(), builder);
            }
            builder.Append('!');
        }
        if (context != null)
        {
            // Whole-row case: the columns run from 0 to context.aijx() with matching absolute
            // flags. In A1 form, relative rows 2..6 print as "3:7".
            if (formulaContext.jec() == 0
                && formulaContext.jed() == formulaContext.jee()
                && formulaContext.jei() == context.aijx())
            {
                if (context.aijb)
                {
                    if (formulaContext.jeb())
                    {
                        builder.Append('$');
                    }
                    builder.Append(formulaContext.jdz() + 1);
                    builder.Append(':');
                    if (formulaContext.jeg())
                    {
                        builder.Append('$');
                    }
                    builder.Append(formulaContext.jef() + 1);
                    return;
                }
                builder.Append('R');
                AppendR1C1Row(builder, context, formulaContext.jdz(), formulaContext.jeb());
                builder.Append(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", stringKey));
                AppendR1C1Row(builder, context, formulaContext.jef(), formulaContext.jeg());
                return;
            }
            // Whole-column case, mirroring the row case: the rows run from 0 to context.aijn()
            // with matching absolute flags.
            if (formulaContext.jdz() == 0
                && formulaContext.jeb() == formulaContext.jeg()
                && formulaContext.jef() == context.aijn())
            {
                if (context.aijb)
                {
                    if (formulaContext.jed())
                    {
                        builder.Append('$');
                    }
                    builder.Append(AddressParser.pws(formulaContext.jec()));
                    builder.Append(':');
                    if (formulaContext.jee())
                    {
                        builder.Append('$');
                    }
                    builder.Append(AddressParser.pws(formulaContext.jei()));
                    return;
                }
                builder.Append('C');
                AppendR1C1Column(builder, context, formulaContext.jec(), formulaContext.jed());
                builder.Append(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", stringKey));
                AppendR1C1Column(builder, context, formulaContext.jei(), formulaContext.jee());
                return;
            }
            if (!context.aijb)
            {
                builder.Append('R');
                AppendR1C1Row(builder, context, formulaContext.jdz(), formulaContext.jeb());
                builder.Append('C');
                AppendR1C1Column(builder, context, formulaContext.jec(), formulaContext.jed());
                // A single cell prints only its first corner unless jel() holds.
                if (!formulaContext.jel()
                    && formulaContext.jdz() == formulaContext.jef()
                    && formulaContext.jec() == formulaContext.jei())
                {
                    return;
                }
                builder.Append(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", stringKey));
                AppendR1C1Row(builder, context, formulaContext.jef(), formulaContext.jeg());
                builder.Append('C');
                AppendR1C1Column(builder, context, formulaContext.jei(), formulaContext.jee());
                return;
            }
        }
        if (formulaContext.jed())
        {
            builder.Append('$');
        }
        // Rows are stored from 0, hence the +1. The second corner is skipped for a single cell
        // unless jel() is set.
        builder.Append(AddressParser.pws(formulaContext.jec()));
        if (formulaContext.jeb())
        {
            builder.Append('$');
        }
        builder.Append(formulaContext.jdz() + 1);
        if (!formulaContext.jel()
            && formulaContext.jdz() == formulaContext.jef()
            && formulaContext.jec() == formulaContext.jei())
        {
            return;
        }
        builder.Append(':');
        if (formulaContext.jee())
        {
            builder.Append('$');
        }
        builder.Append(AddressParser.pws(formulaContext.jei()));
        if (formulaContext.jeg())
        {
            builder.Append('$');
        }
        builder.Append(formulaContext.jef() + 1);
    }

    /// <summary>
    /// An absolute row prints 1-based. A relative row prints its offset from the formula's row
    /// context.aije in brackets, so row 7 with aije 4 prints "[3]" and row 2 prints "[-2]".
    /// </summary>
    private void AppendR1C1Row(StringBuilder builder, FormulaContext context, int row, bool isAbsolute)
    {
        if (isAbsolute)
        {
            builder.Append(row + 1);
            return;
        }
        builder.Append('[');
        builder.Append(row - context.aije);
        builder.Append(']');
    }

    /// <summary>
    /// Same rule as rows, using context.aijf as the base column for relative offsets.
    /// </summary>
    private void AppendR1C1Column(StringBuilder builder, FormulaContext context, int column, bool isAbsolute)
    {
        if (isAbsolute)
        {
            builder.Append(column + 1);
            return;
        }
        builder.Append('[');
        builder.Append(column - context.aijf);
        builder.Append(']');
    }
}
