/*
 * Models an area token in formula evaluation. It reports its kind, works out which sheet the area
 * lives on, reduces it to one cell's value, builds an AreaSubset for code that consumes whole
 * ranges, and writes its address as text. Evaluate, ApplyAt, Simplify and BuildBorders all begin
 * with GetSheetCoordinate. ClipAndLookup then narrows a position to one cell of the area, and
 * LookupCell fetches that cell from the current sheet, another sheet index or another file.
 * BuildBorders keeps finished subsets in a per-context store keyed by range and sheet, and an
 * Operand set through SetCache changes where Evaluate takes its row and column.
 */
using System.Text;

internal class BorderFormatter : BaseToken
{
    /// <summary>
    /// The area this token stands for; BuildBorders copies it rather than changing it when the
    /// resolved sheet differs from axuk().
    /// </summary>
    private AreaBuilder range;
    /// <summary>
    /// Optional Operand supplied through SetCache; while it is null, Evaluate uses the context's
    /// own row and column.
    /// </summary>
    private Operand cache;

    public BorderFormatter(AreaBuilder range)
    {
        this.range = range;
    }

    public AreaBuilder GetRange()
    {
        return range;
    }

    /// <summary>
    /// True only when a sheet coordinate survives GetSheetCoordinate and its airs differs from
    /// context.adsn(). A null coordinate counts as the same file.
    /// </summary>
    internal bool IsDifferentSheet(EvalContext context)
    {
        CellCoordinate sheet = GetSheetCoordinate(context);
        if (sheet != null)
        {
            return sheet.airs != context.adsn();
        }
        return false;
    }

    public override TokenKind GetKind()
    {
        return TokenKind.Area;
    }

    public override object GetValue()
    {
        return range;
    }

    public override CalcOptions Resolve(EvalContext context)
    {
        return CalcOptions.None;
    }

    public override byte GetFlags()
    {
        return 255;
    }

    public override Operand GetCache()
    {
        return cache;
    }

    public override bool SetCache(Operand operand)
    {
        cache = operand;
        return true;
    }

    /// <summary>
    /// Values spanning more than one index (airt != airu) cannot collapse to one cell and yield
    /// afwt. Otherwise the position comes from context.adrz and adsa, or from the cache's wgt() and
    /// wgu(), and is clipped to the area.
    /// </summary>
    public override ArrayItem Evaluate(EvalContext context)
    {
        CellCoordinate sheet = GetSheetCoordinate(context);
        if (sheet != null && sheet.airt != sheet.airu)
        {
            return EmptyCells.afwt;
        }
        if (cache == null)
        {
            return ClipAndLookup(context, sheet, context.adrz, (int)context.adsa, true);
        }
        // When the cache's wgk(context) check fails, the cache's own value is returned and the
        // area is not looked up.
        if (!cache.wgk(context))
        {
            return cache.wgh(context);
        }
        // With no explicit sheet and a cache whose wgm().ttn() is not context.adrx, the lookup
        // targets the sheet index the cache reports, as a one-sheet coordinate.
        if (sheet == null && !ReferenceEquals(cache.wgm().ttn(), context.adrx))
        {
            int sheetIndex = cache.wgm().ttn().anjp();
            sheet = context.adsi(sheetIndex, sheetIndex);
        }
        ArrayItem result = ClipAndLookup(context, sheet, cache.wgt(), cache.wgu(), true);
        // The cache is cleared while saved.wgk runs and restored afterwards, so any re-entry into
        // Evaluate on this token during that call takes the uncached path.
        Operand saved = cache;
        cache = null;
        saved.wgk(result, context, true);
        cache = saved;
        return result;
    }

    /// <summary>
    /// Offsets are added to the area's first corner without checking them against the area's
    /// bounds. For example, corner (4,3) with offsets (1,2) reads cell (5,5). The value is
    /// converted but not evaluated.
    /// </summary>
    public override ArrayItem ApplyAt(int rowOffset, int columnOffset, EvalContext context)
    {
        return LookupCell(context, GetSheetCoordinate(context), rowOffset + range.axul(), columnOffset + range.axuo(), false);
    }

    /// <summary>
    /// Clips a position to the area, with axul and axur as row bounds and axuo and axut as column
    /// bounds. A bound that is a single value replaces the position; a span must contain it. For
    /// example, rows 2..5 and single column 3 at (4,9) read (4,3), while row 7 returns afwu.
    /// </summary>
    private ArrayItem ClipAndLookup(EvalContext context, CellCoordinate sheet, int row, int column, bool evaluate)
    {
        if (range.axul() == range.axur())
        {
            if (range.axuo() == range.axut())
            {
                row = range.axul();
                column = range.axuo();
            }
            else
            {
                if (range.axuo() > column || range.axut() < column)
                {
                    return EmptyCells.afwu;
                }
                row = range.axul();
            }
        }
        else
        {
            if (range.axul() > row || range.axur() < row)
            {
                return EmptyCells.afwu;
            }
            if (range.axuo() == range.axut())
            {
                column = range.axuo();
            }
            else if (range.axuo() > column || range.axut() < column)
            {
                return EmptyCells.afwu;
            }
        }
        return LookupCell(context, sheet, row, column, evaluate);
    }

    /// <summary>
    /// Without a sheet coordinate the cell comes from context.adrx. A different file goes through
    /// RefUtil.apyt, and a sheet index at or past adsk().Count yields afwt. The evaluate flag
    /// chooses between plain conversion (vqx) and EvaluateOperand.
    /// </summary>
    private ArrayItem LookupCell(EvalContext context, CellCoordinate sheet, int row, int column, bool evaluate)
    {
        Operand cell;
        if (sheet == null)
        {
            cell = context.adrx.anhi().tth(row, column);
        }
        else
        {
            if (sheet.airs != context.adsn())
            {
                return ArrayComparer.vqx(RefUtil.apyt(context.adsk(), (int)sheet.airs, (int)sheet.airt, row, column), context);
            }
            if (sheet.airt >= context.adsk().Count)
            {
                return EmptyCells.afwt;
            }
            cell = context.adsk().atyo((int)sheet.airt).anhi().tth(row, column);
        }
        if (!evaluate)
        {
            return ArrayComparer.vqx(cell, context);
        }
        return EvaluateOperand(cell, context);
    }

    /// <summary>
    /// A missing cell gives null. ArrayComparer.vqy runs first only when wgw(), context.adsg and
    /// wgk(context) are all true.
    /// </summary>
    private ArrayItem EvaluateOperand(Operand operand, EvalContext context)
    {
        if (operand == null)
        {
            return null;
        }
        if (operand.wgw() && context.adsg && operand.wgk(context))
        {
            ArrayComparer.vqy(operand, context);
        }
        return operand.wgh(context);
    }

    /// <summary>
    /// A coordinate whose airt and airu both equal 65534, and whose airs entry in atyf() has
    /// FieldType.Internal, is dropped. Lookups then use context.adrx like a range with no sheet.
    /// </summary>
    private CellCoordinate GetSheetCoordinate(EvalContext context)
    {
        CellCoordinate sheet = range.axuk();
        if (sheet != null && sheet.airt == 65534 && sheet.airu == 65534
            && context.adsk().atyf().aktt((int)sheet.airs).sqi() == FieldType.Internal)
        {
            sheet = null;
        }
        return sheet;
    }

    /// <summary>
    /// Only coordinates in the current file can be beyond the sheets; a null coordinate or another
    /// file returns false.
    /// </summary>
    internal bool IsBeyondSheet(CellCoordinate sheet, EvalContext context)
    {
        if (sheet == null || sheet.airs != context.adsn())
        {
            return false;
        }
        return sheet.airt >= context.adsk().Count;
    }

    public override ArrayItem Simplify(EvalContext context)
    {
        if (IsBeyondSheet(GetSheetCoordinate(context), context))
        {
            return EmptyCells.afwt;
        }
        return this;
    }

    /// <summary>
    /// Returns afwt for a sheet index past the end. With CalcOptions.None it wraps the area, copied
    /// when the sheet changed. When axuu() is true it reads a single value at the first corner. In
    /// all other cases it builds or reuses a subset.
    /// </summary>
    public override AreaSubset BuildBorders(EvalContext context, CalcOptions options)
    {
        CellCoordinate sheet = GetSheetCoordinate(context);
        if (IsBeyondSheet(sheet, context))
        {
            return new BindResult((ArrayItem)EmptyCells.afwt);
        }
        if (options == CalcOptions.None)
        {
            AreaBuilder area = range;
            if (!ReferenceEquals(sheet, range.axuk()))
            {
                area = new AreaBuilder(range);
                area.axuj(sheet);
            }
            return new spr3664(area);
        }
        if (range.axuu())
        {
            // These three branches mirror LookupCell: current sheet (also when the coordinate is
            // context.adse), another file, or a sheet index in this file.
            ArrayItem value;
            if (sheet == null || ReferenceEquals(sheet, context.adse))
            {
                value = ArrayComparer.vqx(context.adrx.anhi().tth(range.axul(), range.axuo()), context);
            }
            else if (sheet.airs != context.adsn())
            {
                value = ArrayComparer.vqx(RefUtil.apyt(context.adsk(), (int)sheet.airs, (int)sheet.airt, range.axul(), range.axuo()), context);
            }
            else
            {
                value = ArrayComparer.vqx(context.adsk().atyo((int)sheet.airt).anhi().tth(range.axul(), range.axuo()), context);
            }
            return new BindResult(value, TokenKind.Area);
        }
        if (sheet == null)
        {
            sheet = context.adse;
        }
        // A subset already stored for this range and sheet is reused, so repeated binding within
        // one context builds it only once.
        AreaSubset subset = context.adsi(range, sheet);
        if (subset != null)
        {
            return subset;
        }
        if (ReferenceEquals(sheet, context.adse))
        {
            subset = BuildSubset(context, context.adrx.anhi());
            context.adsi(range, sheet, subset);
            return subset;
        }
        if (sheet.airs != context.adsn())
        {
            // Areas in another file are wrapped in AreaSubRange, and null is stored instead of the
            // subset.
            subset = new AreaSubRange(context, range);
            context.adsi(range, sheet, (AreaSubset)null);
            return subset;
        }
        SheetData sheets = context.adsk();
        if (sheet.airt == sheet.airu)
        {
            subset = BuildSubset(context, sheets.atyo((int)sheet.airt).anhi());
        }
        else
        {
            // One part per sheet index from airt through airu inclusive; airt 2 and airu 4 give
            // three parts, read from sheets 2, 3 and 4.
            AreaSubset[] parts = new AreaSubset[sheet.airu - sheet.airt + 1];
            for (int i = 0; i < parts.Length; i++)
            {
                parts[i] = BuildSubset(context, sheets.atyo(sheet.airt + i).anhi());
            }
            subset = new spr4659(parts, range.axuv(), range.axuj());
        }
        context.adsi(range, sheet, subset);
        return subset;
    }

    /// <summary>
    /// When axuv() is not 1, the subset covers all four corner bounds. Otherwise one row is fetched
    /// through ttw, and a missing row gives an empty belsarel07 result instead of null.
    /// </summary>
    private AreaSubset BuildSubset(EvalContext context, spr3668 cells)
    {
        if (range.axuv() != 1)
        {
            return new spr696(context, cells, range.axul(), range.axuo(), range.axur(), range.axut());
        }
        spr2713 row = cells.ttw(range.axul());
        if (row == null)
        {
            return new belsarel07((ArrayItem[])null, false, 0, range.axuj(), 0, 1, TokenKind.Area);
        }
        return new spr3613(context, row, range.axuo(), range.axut());
    }

    /// <summary>
    /// When context.adrw is true or context is null, the A1 form is written with '$' markers.
    /// Otherwise the R/C form is written, where a relative part is the offset in brackets. For
    /// example, axul 5 with adrz 3 writes "R[2]".
    /// </summary>
    public override void AppendAddress(StringBuilder builder, EvalContext context)
    {
        int stringKey = 1;
        if (range.axuk() != null)
        {
            if (context == null)
            {
                RefFormatter.qna(range.axuk(), builder);
            }
            else
            {
                RefFormatter.qna(context, range.axuk(), builder);
            }
            builder.Append('!');
        }
        if (context != null)
        {
            // The range runs from column 0 to context.adss() with matching column flags, so only
            // row numbers are written: zero-based rows 0..2 with axun and axus true give "$1:$3"
            // in A1 mode.
            if (range.axuo() == 0 && range.axup() == range.axuq() && range.axut() == context.adss())
            {
                if (context.adrw)
                {
                    if (range.axun())
                    {
                        builder.Append('$');
                    }
                    builder.Append(range.axul() + 1);
                    builder.Append(':');
                    if (range.axus())
                    {
                        builder.Append('$');
                    }
                    builder.Append(range.axur() + 1);
                }
                else
                {
                    builder.Append('R');
                    if (range.axun())
                    {
                        builder.Append(range.axul() + 1);
                    }
                    else
                    {
                        builder.Append('[');
                        builder.Append(range.axul() - context.adrz);
                        builder.Append(']');
                    }
                    builder.Append(MellaRio.Core.Spreadsheet.Collections.BordersCollectionArrayWrapper.b("", stringKey));
                    if (range.axus())
                    {
                        builder.Append(range.axur() + 1);
                    }
                    else
                    {
                        builder.Append('[');
                        builder.Append(range.axur() - context.adrz);
                        builder.Append(']');
                    }
                }
                return;
            }
            // The counterpart for columns: rows 0 through context.adsr() with matching row flags
            // write only the column parts, measured from adsa in R/C mode.
            if (range.axul() == 0 && range.axun() == range.axus() && range.axur() == context.adsr())
            {
                if (context.adrw)
                {
                    if (range.axup())
                    {
                        builder.Append('$');
                    }
                    builder.Append(spr4684.avsq(range.axuo()));
                    builder.Append(':');
                    if (range.axuq())
                    {
                        builder.Append('$');
                    }
                    builder.Append(spr4684.avsq(range.axut()));
                }
                else
                {
                    builder.Append('C');
                    if (range.axup())
                    {
                        builder.Append(range.axuo() + 1);
                    }
                    else
                    {
                        builder.Append('[');
                        builder.Append(range.axuo() - context.adsa);
                        builder.Append(']');
                    }
                    builder.Append(MellaRio.Core.Spreadsheet.Collections.BordersCollectionArrayWrapper.b("", stringKey));
                    if (range.axuq())
                    {
                        builder.Append(range.axut() + 1);
                    }
                    else
                    {
                        builder.Append('[');
                        builder.Append(range.axut() - context.adsa);
                        builder.Append(']');
                    }
                }
                return;
            }
            // General R/C form for both corners; columns are relative to context.adsa and rows to
            // context.adrz.
            if (!context.adrw)
            {
                builder.Append('R');
                if (range.axun())
                {
                    builder.Append(range.axul() + 1);
                }
                else
                {
                    builder.Append('[');
                    builder.Append(range.axul() - context.adrz);
                    builder.Append(']');
                }
                builder.Append('C');
                if (range.axup())
                {
                    builder.Append(range.axuo() + 1);
                }
                else
                {
                    builder.Append('[');
                    builder.Append(range.axuo() - context.adsa);
                    builder.Append(']');
                }
                // A single cell writes only its first corner unless axuw() is true.
                if (!range.axuw() && range.axul() == range.axur() && range.axuo() == range.axut())
                {
                    return;
                }
                builder.Append(MellaRio.Core.Spreadsheet.Collections.BordersCollectionArrayWrapper.b("", stringKey));
                if (range.axus())
                {
                    builder.Append(range.axur() + 1);
                }
                else
                {
                    builder.Append('[');
                    builder.Append(range.axur() - context.adrz);
                    builder.Append(']');
                }
                builder.Append('C');
                if (range.axuq())
                {
                    builder.Append(range.axut() + 1);
                }
                else
                {
                    builder.Append('[');
                    builder.Append(range.axut() - context.adsa);
                    builder.Append(']');
                }
                return;
            }
        }
        // Reached when context is null, or when adrw is true and the area spans neither full rows
        // nor full columns. Each corner is written as column then row, the row shifted to
        // one-based.
        if (range.axup())
        {
            builder.Append('$');
        }
        builder.Append(spr4684.avsq(range.axuo()));
        if (range.axun())
        {
            builder.Append('$');
        }
        builder.Append(range.axul() + 1);
        // As in the R/C form, a single cell with axuw() false stops after "col row", so a cell at
        // row 4, column 2 has no ':' part.
        if (!range.axuw() && range.axul() == range.axur() && range.axuo() == range.axut())
        {
            return;
        }
        builder.Append(':');
        if (range.axuq())
        {
            builder.Append('$');
        }
        builder.Append(spr4684.avsq(range.axut()));
        if (range.axus())
        {
            builder.Append('$');
        }
        builder.Append(range.axur() + 1);
    }
}
