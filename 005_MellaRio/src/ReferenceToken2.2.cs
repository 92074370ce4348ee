/*
 * Represents a cell or area reference inside a formula and turns it into cell values, expression
 * objects or address text. Evaluate and ShiftedReference read cells through ResolveIntersection
 * and ResolveCell, which pick the sheet from the locator that ResolveLocator derives from anchor.
 * BuildExpression turns the same locator into expressions and caches them in the context.
 * AppendAddress writes the reference as text. A cell attached through TryAttach supplies the
 * position and sheet that Evaluate uses in place of the context's, and the locator is worked out
 * afresh by each call instead of being stored.
 */
using System.Text;

internal class ReferenceToken2 : ArrayTokenBase
{
    /// <summary>
    /// Address this token refers to; every method reads its bounds and flags, and nothing here
    /// replaces it after construction.
    /// </summary>
    private CellAddress anchor;
    /// <summary>
    /// Cell set by TryAttach and returned by Context; it is null until attached, and Evaluate
    /// clears it for a short time.
    /// </summary>
    private Cell2 operand;

    public ReferenceToken2(CellAddress address)
    {
        anchor = address;
    }

    public CellAddress Anchor()
    {
        return anchor;
    }

    /// <summary>
    /// True only when a locator remains after ResolveLocator and its jtt differs from
    /// context.gvg(); a null locator counts as the context's own sheet.
    /// </summary>
    internal bool IsOtherSheet(ParseContext context)
    {
        CellLocator locator = ResolveLocator(context);
        if (locator != null)
        {
            return locator.jtt != context.gvg();
        }
        return false;
    }

    public override TokenKind GetTokenKind()
    {
        return TokenKind.Reference;
    }

    public override object GetValue()
    {
        return anchor;
    }

    public override EvalFlags GetResultClass(ParseContext context)
    {
        return EvalFlags.None;
    }

    public override byte GetParamClass()
    {
        return 255;
    }

    public override Cell2 Context()
    {
        return operand;
    }

    public override bool TryAttach(Cell2 value)
    {
        // Always accepts the value and overwrites any earlier cell, null included.
        operand = value;
        return true;
    }

    public override Token Evaluate(ParseContext context)
    {
        CellLocator locator = ResolveLocator(context);
        // A locator whose jtu and jtv differ spans several sheets, and Evaluate gives
        // EmptyValue.tdz for it instead of one value.
        if (locator != null && locator.jtu != locator.jtv)
        {
            return EmptyValue.tdz;
        }
        if (operand == null)
        {
            // With no attached cell, the context's gus and gut supply the caller's row and column
            // for the intersection.
            return ResolveIntersection(context, locator, context.gus, (int)context.gut, true);
        }
        // When operand.tok(context) is false, the attached cell's own toh value is returned and
        // the reference is not read.
        if (!operand.tok(context))
        {
            return operand.toh(context);
        }
        // With no locator, and an attached cell whose afnp() is not context.guq, a locator is
        // built from that cell's lgz() index for both ends, so the read happens on the attached
        // cell's sheet.
        if (locator == null && !ReferenceEquals(operand.tom().afnp(), context.guq))
        {
            int sheet = operand.tom().afnp().lgz();
            locator = context.gvb(sheet, sheet);
        }
        Token result = ResolveIntersection(context, locator, operand.tou(), operand.tov(), true);
        Cell2 current = operand;
        // operand stays null while current.tok stores the result, so a nested Evaluate on this
        // token during that call takes the operand-null path; the cell is put back afterwards.
        operand = null;
        current.tok(result, context, true);
        operand = current;
        return result;
    }

    public override Token ShiftedReference(int rowOffset, int columnOffset, ParseContext context)
    {
        // The offsets are added to acrg and acrj; an anchor at (3, 1) shifted by (2, 4) reads (5,
        // 5). Passing false means the cell is wrapped by CellFactory.astu and not evaluated.
        return ResolveCell(context, ResolveLocator(context), rowOffset + anchor.acrg(), columnOffset + anchor.acrj(), false);
    }

    /// <summary>
    /// Maps the caller's position onto the anchor range. A dimension that is a single line in the
    /// range is taken from the anchor. A wider dimension keeps the caller's value if it lies inside
    /// the bounds, and otherwise EmptyValue.tea is returned. Example: rows 2..5 in column 3, with a
    /// caller at row 4, column 9, reads row 4, column 3, while a caller at row 7 gets tea.
    /// </summary>
    private Token ResolveIntersection(ParseContext context, CellLocator locator, int row, int column, bool resolveValue)
    {
        if (anchor.acrg() == anchor.acrm())
        {
            if (anchor.acrj() == anchor.acro())
            {
                row = anchor.acrg();
                column = anchor.acrj();
            }
            else
            {
                if (anchor.acrj() > column || anchor.acro() < column)
                {
                    return EmptyValue.tea;
                }
                row = anchor.acrg();
            }
        }
        else
        {
            if (anchor.acrg() > row || anchor.acrm() < row)
            {
                return EmptyValue.tea;
            }
            if (anchor.acrj() == anchor.acro())
            {
                column = anchor.acrj();
            }
            else if (anchor.acrj() > column || anchor.acro() < column)
            {
                return EmptyValue.tea;
            }
        }
        return ResolveCell(context, locator, row, column, resolveValue);
    }

    private Token ResolveCell(ParseContext context, CellLocator locator, int row, int column, bool resolveValue)
    {
        Cell2 cell;
        if (locator == null)
        {
            // A null locator reads from context.guq, the same sheet that BuildExpression uses for
            // gux.
            cell = context.guq.leq().afnj(row, column);
        }
        else
        {
            if (locator.jtt != context.gvg())
            {
                // Locators with another jtt are read through GridHelper.jti and always wrapped by
                // CellFactory.astu, even when resolveValue is true.
                return CellFactory.astu(GridHelper.jti(context.gvd(), (int)locator.jtt, (int)locator.jtu, row, column), context);
            }
            // A jtu at or past the sheet count gives EmptyValue.tdz, so squ is not asked for an
            // index that is out of range.
            if (locator.jtu >= context.gvd().Count)
            {
                return EmptyValue.tdz;
            }
            cell = context.gvd().squ((int)locator.jtu).leq().afnj(row, column);
        }
        if (!resolveValue)
        {
            return CellFactory.astu(cell, context);
        }
        return ToToken(cell, context);
    }

    private Token ToToken(Cell2 cell, ParseContext context)
    {
        if (cell == null)
        {
            return null;
        }
        // When context.guz is set, a cell for which tox() and tok(context) both hold goes through
        // CellFactory.astv before its toh value is read.
        if (cell.tox() && context.guz && cell.tok(context))
        {
            CellFactory.astv(cell, context);
        }
        return cell.toh(context);
    }

    /// <summary>
    /// Returns anchor's locator unchanged unless jtu and jtv are both 65534 and the entry at jtt is
    /// ArrayKind.Internal. In that case it returns null, so callers treat the reference as pointing
    /// at the context's own sheet.
    /// </summary>
    private CellLocator ResolveLocator(ParseContext context)
    {
        CellLocator locator = anchor.acrf();
        if (locator != null
            && locator.jtu == 65534
            && locator.jtv == 65534
            && context.gvd().sqv().aits((int)locator.jtt).anby() == ArrayKind.Internal)
        {
            locator = null;
        }
        return locator;
    }

    /// <summary>
    /// True only when the locator names context.gvg() and its jtu is at or beyond gvd().Count.
    /// Reduce and BuildExpression turn this case into EmptyValue.tdz.
    /// </summary>
    internal bool IsInsideSheet(CellLocator locator, ParseContext context)
    {
        if (locator == null || locator.jtt != context.gvg())
        {
            return false;
        }
        return locator.jtu >= context.gvd().Count;
    }

    public override Token Reduce(ParseContext context)
    {
        if (IsInsideSheet(ResolveLocator(context), context))
        {
            return EmptyValue.tdz;
        }
        return this;
    }

    public override Expression BuildExpression(ParseContext context, EvalFlags flags)
    {
        CellLocator locator = ResolveLocator(context);
        if (IsInsideSheet(locator, context))
        {
            return new ConstantResult((Token)EmptyValue.tdz);
        }
        // With EvalFlags.None the result is a BlankReference. If ResolveLocator dropped the
        // locator, a new CellAddress built from anchor gets the resolved one through acre, and
        // anchor itself is not passed to acre.
        if (flags == EvalFlags.None)
        {
            CellAddress address = anchor;
            if (!ReferenceEquals(locator, anchor.acrf()))
            {
                address = new CellAddress(anchor);
                address.acre(locator);
            }
            return new BlankReference(address);
        }
        // When acrp() holds, only the cell at acrg, acrj is read and returned as a constant. Here
        // gux is handled like a null locator.
        if (anchor.acrp())
        {
            Token value;
            if (locator == null || ReferenceEquals(locator, context.gux))
            {
                value = CellFactory.astu(context.guq.leq().afnj(anchor.acrg(), anchor.acrj()), context);
            }
            else if (locator.jtt != context.gvg())
            {
                value = CellFactory.astu(GridHelper.jti(context.gvd(), (int)locator.jtt, (int)locator.jtu, anchor.acrg(), anchor.acrj()), context);
            }
            else
            {
                value = CellFactory.astu(context.gvd().squ((int)locator.jtu).leq().afnj(anchor.acrg(), anchor.acrj()), context);
            }
            return new ConstantResult(value, TokenKind.Reference);
        }
        // Null becomes context.gux, so the cache lookup and store below always use a non-null
        // locator.
        if (locator == null)
        {
            locator = context.gux;
        }
        // Returns an expression stored earlier for the same anchor and locator; a hit is returned
        // without building anything.
        Expression expression = context.gvb(anchor, locator);
        if (expression != null)
        {
            return expression;
        }
        if (ReferenceEquals(locator, context.gux))
        {
            expression = CreateExpression(context, context.guq.leq());
            context.gvb(anchor, locator, expression);
            return expression;
        }
        if (locator.jtt != context.gvg())
        {
            expression = new RangeView(context, anchor);
            // For another jtt, null is stored instead of the RangeView, so the lookup finds
            // nothing next time and a fresh RangeView is built.
            context.gvb(anchor, locator, (Expression)null);
            return expression;
        }
        SheetData sheets = context.gvd();
        if (locator.jtu == locator.jtv)
        {
            expression = CreateExpression(context, sheets.squ((int)locator.jtu).leq());
        }
        else
        {
            // One part per sheet from jtu to jtv inclusive; jtu 2 and jtv 4 give three parts.
            Expression[] parts = new Expression[locator.jtv - locator.jtu + 1];
            for (int i = 0; i < parts.Length; i++)
            {
                parts[i] = CreateExpression(context, sheets.squ(locator.jtu + i).leq());
            }
            expression = new ArrayReference(parts, anchor.acrq(), anchor.acre());
        }
        context.gvb(anchor, locator, expression);
        return expression;
    }

    /// <summary>
    /// An acrq() other than 1 yields a RangeReference over all four bounds. With acrq() equal to 1,
    /// the record for row acrg is looked up: no record gives an EmptyReference, and a found record
    /// gives a SingleCellReference over columns acrj..acro.
    /// </summary>
    private Expression CreateExpression(ParseContext context, AreaResolver resolver)
    {
        if (anchor.acrq() != 1)
        {
            return new RangeReference(context, resolver, anchor.acrg(), anchor.acrj(), anchor.acrm(), anchor.acro());
        }
        Record record = resolver.afny(anchor.acrg());
        if (record == null)
        {
            return new EmptyReference((Token[])null, false, 0, anchor.acre(), 0, 1, TokenKind.Reference);
        }
        return new SingleCellReference(context, record, anchor.acrj(), anchor.acro());
    }

    /// <summary>
    /// Writes an optional sheet prefix and '!', then the address. With a context, a reference whose
    /// acrj is 0 and acro equals gvl() is written as a row span, and one whose acrg is 0 and acrm
    /// equals gvk() as a column span. Other references use R/C form when gup is false. Every
    /// remaining case, a null context included, reaches the '$'-marked form at the end.
    /// </summary>
    public override void AppendAddress(StringBuilder builder, ParseContext context)
    {
        int key = 1;
        if (anchor.acrf() != null)
        {
            if (context == null)
            {
                CellAddressFormatter.jtc(anchor.acrf(), builder);
            }
            else
            {
                CellAddressFormatter.jtc(context, anchor.acrf(), builder);
            }
            builder.Append('!');
        }
        if (context != null)
        {
            if (anchor.acrj() == 0 && anchor.acrk() == anchor.acrl() && anchor.acro() == context.gvl())
            {
                // A true gup selects the '$' and ':' form; otherwise the R form below is written.
                if (context.gup)
                {
                    if (anchor.acri())
                    {
                        builder.Append('$');
                    }
                    builder.Append(anchor.acrg() + 1);
                    builder.Append(':');
                    if (anchor.acrn())
                    {
                        builder.Append('$');
                    }
                    builder.Append(anchor.acrm() + 1);
                    return;
                }
                builder.Append('R');
                // An absolute row is written as its value plus 1, a relative one as its bracketed
                // offset from context.gus; acrg 4 with gus 2 gives R[2].
                if (anchor.acri())
                {
                    builder.Append(anchor.acrg() + 1);
                }
                else
                {
                    builder.Append('[');
                    builder.Append(anchor.acrg() - context.gus);
                    builder.Append(']');
                }
                builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                if (anchor.acrn())
                {
                    builder.Append(anchor.acrm() + 1);
                }
                else
                {
                    builder.Append('[');
                    builder.Append(anchor.acrm() - context.gus);
                    builder.Append(']');
                }
                return;
            }
            if (anchor.acrg() == 0 && anchor.acri() == anchor.acrn() && anchor.acrm() == context.gvk())
            {
                if (context.gup)
                {
                    if (anchor.acrk())
                    {
                        builder.Append('$');
                    }
                    builder.Append(CellNameFormatter.atwr(anchor.acrj()));
                    builder.Append(':');
                    if (anchor.acrl())
                    {
                        builder.Append('$');
                    }
                    builder.Append(CellNameFormatter.atwr(anchor.acro()));
                    return;
                }
                builder.Append('C');
                if (anchor.acrk())
                {
                    builder.Append(anchor.acrj() + 1);
                }
                else
                {
                    builder.Append('[');
                    // Column offsets in this form are measured from context.gut, just as row
                    // offsets are measured from gus.
                    builder.Append(anchor.acrj() - context.gut);
                    builder.Append(']');
                }
                builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                if (anchor.acrl())
                {
                    builder.Append(anchor.acro() + 1);
                }
                else
                {
                    builder.Append('[');
                    builder.Append(anchor.acro() - context.gut);
                    builder.Append(']');
                }
                return;
            }
            if (!context.gup)
            {
                builder.Append('R');
                if (anchor.acri())
                {
                    builder.Append(anchor.acrg() + 1);
                }
                else
                {
                    builder.Append('[');
                    builder.Append(anchor.acrg() - context.gus);
                    builder.Append(']');
                }
                builder.Append('C');
                if (anchor.acrk())
                {
                    builder.Append(anchor.acrj() + 1);
                }
                else
                {
                    builder.Append('[');
                    builder.Append(anchor.acrj() - context.gut);
                    builder.Append(']');
                }
                // A single cell stops after its first R/C pair unless acrr() holds.
                if (!anchor.acrr() && anchor.acrg() == anchor.acrm() && anchor.acrj() == anchor.acro())
                {
                    return;
                }
                builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                if (anchor.acrn())
                {
                    builder.Append(anchor.acrm() + 1);
                }
                else
                {
                    builder.Append('[');
                    builder.Append(anchor.acrm() - context.gus);
                    builder.Append(']');
                }
                builder.Append('C');
                if (anchor.acrl())
                {
                    builder.Append(anchor.acro() + 1);
                }
                else
                {
                    builder.Append('[');
                    builder.Append(anchor.acro() - context.gut);
                    builder.Append(']');
                }
                return;
            }
        }
        // Example: with acrk and acri set, acrj 2 and acrg 4 write '$', atwr(2), '$' and 5.
        if (anchor.acrk())
        {
            builder.Append('$');
        }
        builder.Append(CellNameFormatter.atwr(anchor.acrj()));
        if (anchor.acri())
        {
            builder.Append('$');
        }
        builder.Append(anchor.acrg() + 1);
        // As in the R/C form, a single cell without acrr() ends here, and the ':' and second
        // corner are not written.
        if (!anchor.acrr() && anchor.acrg() == anchor.acrm() && anchor.acrj() == anchor.acro())
        {
            return;
        }
        builder.Append(':');
        if (anchor.acrl())
        {
            builder.Append('$');
        }
        builder.Append(CellNameFormatter.atwr(anchor.acro()));
        if (anchor.acrn())
        {
            builder.Append('$');
        }
        builder.Append(anchor.acrm() + 1);
    }
}
