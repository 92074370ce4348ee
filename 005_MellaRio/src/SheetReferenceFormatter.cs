/*
 * Turns a cell or range reference held in a CellCursor into a value, a built expression or formula
 * text. GetAddress resolves the cursor's optional sheet address first, and every other method goes
 * through it. Evaluate narrows a range to one cell with EvaluateInRange, and FetchValue then reads
 * that cell from the current sheet, another sheet in the workbook or a foreign source.
 * BuildExpression caches what it builds through context.goj, keyed by cursor and address.
 * AppendText writes either A1 or R1C1 text, chosen by context.gnx.
 */
using System;
using System.Text;
using System.Runtime.CompilerServices;

internal class SheetReferenceFormatter : ReferenceBase
{
    /// <summary>
    /// Holds the reference's bounds and its optional sheet address; EvaluateInRange compares
    /// acep()/acev() with a row and aces()/acey() with a column.
    /// </summary>
    private CellCursor cursor;
    /// <summary>
    /// Optional owning cell, set through SetSheet; while it is null, Evaluate uses the context's
    /// own row and column.
    /// </summary>
    private Cell2 sheet;

    public SheetReferenceFormatter(CellCursor cursor)
    {
        this.cursor = cursor;
    }

    [SpecialName]
    public CellCursor GetCursor()
    {
        return this.cursor;
    }

    /// <summary>
    /// True only when an address exists and its jjz differs from context.goo(), the same test
    /// FetchValue uses to read from FormulaEvaluator.FetchCellValue.
    /// </summary>
    internal bool IsForeignReference(ParseContext context)
    {
        var address = this.GetAddress(context);
        return address != null && address.jjz != context.goo();
    }

    [SpecialName]
    public override TokenKind Kind()
    {
        return TokenKind.Reference;
    }

    [SpecialName]
    public override object Context()
    {
        return this.cursor;
    }

    public override BorderStyle ResolveValue(ParseContext context)
    {
        return 0;
    }

    [SpecialName]
    public override byte TokenCode()
    {
        return 255;
    }

    [SpecialName]
    public override Cell2 Sheet()
    {
        return this.sheet;
    }

    public override bool SetSheet(Cell2 cell)
    {
        this.sheet = cell;
        return true;
    }

    /// <summary>
    /// A reference whose address spans several sheets (jka != jkb) cannot give one value, so it
    /// yields ErrorValues.ssl before any cell is read.
    /// </summary>
    public override ArrayElement Evaluate(ParseContext context)
    {
        var address = this.GetAddress(context);
        if (address != null && address.jka != address.jkb)
        {
            return ErrorValues.ssl;
        }

        if (this.sheet == null)
        {
            return this.EvaluateInRange(context, address, context.goa, context.gob, true);
        }

        // If the owner reports false from tdi, its own tdd result is returned and no lookup is
        // made.
        if (!this.sheet.tdi(context))
        {
            return this.sheet.tdd(context);
        }

        // With no address and an owner whose afaz() differs from context.gny, the owner's sheet
        // index is turned into a one-sheet address so the lookup targets that sheet and not the
        // current one.
        if (address == null && this.sheet.tdb().afaz() != context.gny)
        {
            var sheetIndex = this.sheet.tdb().afaz().kws();
            address = context.goj(sheetIndex, sheetIndex);
        }

        // The owner is cleared while tcz runs and restored afterwards, so Sheet() returns null to
        // anything that reads it during that call.
        var result = this.EvaluateInRange(context, address, this.sheet.tda(), this.sheet.tdh(), true);
        var owner = this.sheet;
        this.sheet = null;
        owner.tcz(result, context, true);
        this.sheet = owner;
        return result;
    }

    /// <summary>
    /// Offsets are added to the cursor's first row and column, and the cell is read without
    /// evaluation; no bounds check is made against the cursor's end.
    /// </summary>
    public override ArrayElement EvaluateAt(int rowOffset, int columnOffset, ParseContext context)
    {
        return this.FetchValue(context, this.GetAddress(context), rowOffset + this.cursor.acep(), columnOffset + this.cursor.aces(), false);
    }

    /// <summary>
    /// Picks one cell from the cursor for a given row and column. A one-cell cursor always uses its
    /// own cell. A single-row cursor keeps the caller's column but returns ssm if it falls outside
    /// aces()..acey(). For example, cursor row 2, columns 1..4, column 3 gives (2,3), and column 5
    /// gives ssm. A multi-row cursor needs the row inside acep()..acev() and treats the column the
    /// same way.
    /// </summary>
    private ArrayElement EvaluateInRange(ParseContext context, CellAddress address, int row, int column, bool evaluate)
    {
        if (this.cursor.acep() == this.cursor.acev())
        {
            if (this.cursor.aces() == this.cursor.acey())
            {
                row = this.cursor.acep();
                column = this.cursor.aces();
            }
            else if (this.cursor.aces() > column || this.cursor.acey() < column)
            {
                return ErrorValues.ssm;
            }
            else
            {
                row = this.cursor.acep();
            }
        }
        else
        {
            if (this.cursor.acep() > row || this.cursor.acev() < row)
            {
                return ErrorValues.ssm;
            }

            if (this.cursor.aces() == this.cursor.acey())
            {
                column = this.cursor.aces();
            }
            else if (this.cursor.aces() > column || this.cursor.acey() < column)
            {
                return ErrorValues.ssm;
            }
        }

        return this.FetchValue(context, address, row, column, evaluate);
    }

    /// <summary>
    /// A null address reads from context.gny. A foreign jjz goes to
    /// FormulaEvaluator.FetchCellValue. Otherwise jka selects a sheet from context.gol(), and an
    /// index at or past Count yields ssl.
    /// </summary>
    private ArrayElement FetchValue(ParseContext context, CellAddress address, int row, int column, bool evaluate)
    {
        if (address == null)
        {
            var localCell = context.gny.kui().afbi(row, column);
            if (evaluate)
            {
                return this.EvaluateCell(localCell, context);
            }

            return ArrayComparer.asfs(localCell, context);
        }

        if (address.jjz != context.goo())
        {
            // The foreign path always goes through ArrayComparer.asfs, even when evaluate is true.
            return ArrayComparer.asfs(FormulaEvaluator.FetchCellValue(context.gol(), (int)address.jjz, (int)address.jka, row, column), context);
        }

        if (address.jka >= context.gol().Count)
        {
            return ErrorValues.ssl;
        }

        var cell = context.gol().sfk((int)address.jka).kui().afbi(row, column);
        if (evaluate)
        {
            return this.EvaluateCell(cell, context);
        }

        return ArrayComparer.asfs(cell, context);
    }

    /// <summary>
    /// A missing cell yields null and not an error value. asft runs first only when tdk(),
    /// context.goh and tdi(context) are all true, before tdd reads the result.
    /// </summary>
    private ArrayElement EvaluateCell(Cell2 cell, ParseContext context)
    {
        if (cell == null)
        {
            return null;
        }

        if (cell.tdk() && context.goh && cell.tdi(context))
        {
            ArrayComparer.asft(cell, context);
        }

        return cell.tdd(context);
    }

    /// <summary>
    /// An address whose jka and jkb both equal 65534 and whose workbook entry for jjz is
    /// ValueKind5.SelfReference becomes null, so later steps treat it as the current sheet.
    /// </summary>
    private CellAddress GetAddress(ParseContext context)
    {
        var address = this.cursor.acen();
        if (address != null)
        {
            if (address.jkb == 65534)
            {
                if (address.jka == 65534)
                {
                    if (context.gol().sgm().aigs((int)address.jjz).amog() == ValueKind5.SelfReference)
                    {
                        address = null;
                    }
                }
            }
        }

        return address;
    }

    /// <summary>
    /// Only addresses local to this workbook (jjz == goo()) are checked, against the sheet count; a
    /// null or foreign address is never out of range.
    /// </summary>
    internal bool IsOutOfRange(CellAddress address, ParseContext context)
    {
        if (address != null)
        {
            if (address.jjz == context.goo())
            {
                return address.jka >= context.gol().Count;
            }
        }

        return false;
    }

    public override ArrayElement Normalize(ParseContext context)
    {
        if (this.IsOutOfRange(this.GetAddress(context), context))
        {
            return ErrorValues.ssl;
        }

        return this;
    }

    /// <summary>
    /// Mode 0 returns the cursor wrapped in ErrorResult. When GetAddress dropped the address, a
    /// copy of the cursor carries the resolved address so the original stays as it was.
    /// </summary>
    public override Expression2 BuildExpression(ParseContext context, BorderStyle mode)
    {
        var address = this.GetAddress(context);
        if (this.IsOutOfRange(address, context))
        {
            return new EmptyMatch(ErrorValues.ssl);
        }

        if (mode == 0)
        {
            var target = this.cursor;
            if (address != this.cursor.acen())
            {
                target = new CellCursor(this.cursor);
                target.aceo(address);
            }

            return new ErrorResult(target);
        }

        // When aceq() is true, the value of the cursor's first cell is read at once and returned
        // as a fixed EmptyMatch, bypassing the cache.
        if (this.cursor.aceq())
        {
            ArrayElement value;
            if (address == null || address == context.gof)
            {
                value = ArrayComparer.asfs(context.gny.kui().afbi(this.cursor.acep(), this.cursor.aces()), context);
            }
            else if (address.jjz != context.goo())
            {
                value = ArrayComparer.asfs(FormulaEvaluator.FetchCellValue(context.gol(), (int)address.jjz, (int)address.jka, this.cursor.acep(), this.cursor.aces()), context);
            }
            else
            {
                value = ArrayComparer.asfs(context.gol().sfk((int)address.jka).kui().afbi(this.cursor.acep(), this.cursor.aces()), context);
            }

            return new EmptyMatch(value, TokenKind.Reference);
        }

        // A null address becomes context.gof so that it shares a cache key with the current-sheet
        // case below.
        if (address == null)
        {
            address = context.gof;
        }

        var expression = context.goj(this.cursor, address);
        if (expression != null)
        {
            return expression;
        }

        if (address == context.gof)
        {
            expression = this.CreateReference(context, context.gny.kui());
            context.goj(this.cursor, address, expression);
            return expression;
        }

        // Foreign references get a DeferredReference each time; null is stored under the key, so a
        // later call finds nothing cached and builds again.
        if (address.jjz != context.goo())
        {
            expression = new DeferredReference(context, this.cursor);
            context.goj(this.cursor, address, (Expression2)null);
            return expression;
        }

        var workbook = context.gol();
        // A multi-sheet address builds one reference per sheet, for example jka 2 to jkb 4 gives
        // three items, combined in an ArrayResult with acfa() and acez().
        if (address.jka == address.jkb)
        {
            expression = this.CreateReference(context, workbook.sfk((int)address.jka).kui());
        }
        else
        {
            var items = new Expression2[address.jkb - address.jka + 1];
            for (var i = 0; i < items.Length; i++)
            {
                items[i] = this.CreateReference(context, workbook.sfk(address.jka + i).kui());
            }

            expression = new ArrayResult(items, this.cursor.acfa(), this.cursor.acez());
        }

        context.goj(this.cursor, address, expression);
        return expression;
    }

    /// <summary>
    /// When acfa() is not 1, the full row and column bounds go to an OffsetReference. Otherwise
    /// only the first row is looked up through afbc; a missing row gives an empty result, and an
    /// existing one a ReferenceResult spanning aces()..acey().
    /// </summary>
    private Expression2 CreateReference(ParseContext context, BlobResolver resolver)
    {
        if (this.cursor.acfa() != 1)
        {
            return new OffsetReference(context, resolver, this.cursor.acep(), this.cursor.aces(), this.cursor.acev(), this.cursor.acey());
        }

        var cell = resolver.afbc(this.cursor.acep());
        if (cell == null)
        {
            return new EmptyResult((ArrayElement[])null, false, 0, this.cursor.acez(), 0, 1, TokenKind.Reference);
        }

        return new ReferenceResult(context, cell, this.cursor.aces(), this.cursor.acey());
    }

    public override void AppendText(StringBuilder builder, ParseContext context)
    {
        var stringKey = 12;
        // Any address is written first through FormulaHelper.jji, and the context is passed only
        // when there is one, then followed by '!'.
        if (this.cursor.acen() != null)
        {
            if (context == null)
            {
                FormulaHelper.jji(this.cursor.acen(), builder);
            }
            else
            {
                FormulaHelper.jji(context, this.cursor.acen(), builder);
            }

            builder.Append('!');
        }

        if (context != null)
        {
            // A range starting at column 0 and ending at context.got(), with matching column
            // absolute flags, is written as whole rows. For example, rows 2..4 in A1 style with
            // only the first row absolute give "$3:5".
            if (this.cursor.aces() == 0 && this.cursor.acet() == this.cursor.aceu() && this.cursor.acey() == context.got())
            {
                if (context.gnx)
                {
                    if (this.cursor.acer())
                    {
                        builder.Append('$');
                    }

                    builder.Append(this.cursor.acep() + 1);
                    builder.Append(':');
                    if (this.cursor.acew())
                    {
                        builder.Append('$');
                    }

                    builder.Append(this.cursor.acev() + 1);
                    return;
                }

                // R1C1 rows use 1-based numbers when absolute, else the offset from context.goa in
                // brackets; for example acep 5 with goa 3 gives "R[2]".
                builder.Append('R');
                if (this.cursor.acer())
                {
                    builder.Append(this.cursor.acep() + 1);
                }
                else
                {
                    builder.Append('[');
                    builder.Append(this.cursor.acep() - context.goa);
                    builder.Append(']');
                }

                // The separator between the two row parts comes from RecordTableEnumerator.b with
                // stringKey.
                builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
                if (this.cursor.acew())
                {
                    builder.Append(this.cursor.acev() + 1);
                    return;
                }

                builder.Append('[');
                builder.Append(this.cursor.acev() - context.goa);
                builder.Append(']');
                return;
            }

            // This mirrors the whole-row case for columns: it applies when rows start at 0 and end
            // at context.goj(), letters come from CellReferenceParser2.atio, and relative offsets
            // are taken from context.gob.
            if (this.cursor.acep() == 0 && this.cursor.acer() == this.cursor.acew() && this.cursor.acev() == context.goj())
            {
                if (context.gnx)
                {
                    if (this.cursor.acet())
                    {
                        builder.Append('$');
                    }

                    builder.Append(CellReferenceParser2.atio(this.cursor.aces()));
                    builder.Append(':');
                    if (this.cursor.aceu())
                    {
                        builder.Append('$');
                    }

                    builder.Append(CellReferenceParser2.atio(this.cursor.acey()));
                    return;
                }

                builder.Append('C');
                if (this.cursor.acet())
                {
                    builder.Append(this.cursor.aces() + 1);
                }
                else
                {
                    builder.Append('[');
                    builder.Append(this.cursor.aces() - context.gob);
                    builder.Append(']');
                }

                builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
                if (this.cursor.aceu())
                {
                    builder.Append(this.cursor.acey() + 1);
                    return;
                }

                builder.Append('[');
                builder.Append(this.cursor.acey() - context.gob);
                builder.Append(']');
                return;
            }

            // The general R1C1 form writes the first corner, then stops for a single cell unless
            // acfb() is true; otherwise it adds the separator and the second corner.
            if (!context.gnx)
            {
                builder.Append('R');
                if (this.cursor.acer())
                {
                    builder.Append(this.cursor.acep() + 1);
                }
                else
                {
                    builder.Append('[');
                    builder.Append(this.cursor.acep() - context.goa);
                    builder.Append(']');
                }

                builder.Append('C');
                if (this.cursor.acet())
                {
                    builder.Append(this.cursor.aces() + 1);
                }
                else
                {
                    builder.Append('[');
                    builder.Append(this.cursor.aces() - context.gob);
                    builder.Append(']');
                }

                if (!this.cursor.acfb() && this.cursor.acep() == this.cursor.acev() && this.cursor.aces() == this.cursor.acey())
                {
                    return;
                }

                builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
                if (this.cursor.acew())
                {
                    builder.Append(this.cursor.acev() + 1);
                }
                else
                {
                    builder.Append('[');
                    builder.Append(this.cursor.acev() - context.goa);
                    builder.Append(']');
                }

                builder.Append('C');
                if (this.cursor.aceu())
                {
                    builder.Append(this.cursor.acey() + 1);
                    return;
                }

                builder.Append('[');
                builder.Append(this.cursor.acey() - context.gob);
                builder.Append(']');
                return;
            }
        }

        // Used in A1 style, or when there is no context: column letters then 1-based row, each
        // preceded by '$' when absolute, with the same single-cell stop as the R1C1 form.
        if (this.cursor.acet())
        {
            builder.Append('$');
        }

        builder.Append(CellReferenceParser2.atio(this.cursor.aces()));
        if (this.cursor.acer())
        {
            builder.Append('$');
        }

        builder.Append(this.cursor.acep() + 1);
        if (!this.cursor.acfb() && this.cursor.acep() == this.cursor.acev() && this.cursor.aces() == this.cursor.acey())
        {
            return;
        }

        builder.Append(':');
        if (this.cursor.aceu())
        {
            builder.Append('$');
        }

        builder.Append(CellReferenceParser2.atio(this.cursor.acey()));
        if (this.cursor.acew())
        {
            builder.Append('$');
        }

        builder.Append(this.cursor.acev() + 1);
    }
}
