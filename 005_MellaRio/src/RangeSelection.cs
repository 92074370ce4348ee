/*
 * Turns a function-call UnionReference into a range expression whose operands are evaluated per
 * argument. BuildOperands first fills the slots that Row, Column, HLookup or VLookup treat
 * specially. It then evaluates every remaining non-null item in the style the formula's expression
 * gives for that position, or as Array when IsTruthy holds. CreateSubset and CreateCollection wrap
 * elements back into a UnionReference over the same formula source. The two slice methods rebuild
 * a RangeSelection from sliced operands, carrying qdb, gml, qde and qdc along.
 */
using System;

internal partial class RangeSelection : RangeBase
{
    /// <summary>
    /// qdc repeats the IsTruthy test used to build the operands, so later subsets force Array style
    /// exactly when the operands were evaluated as Array; qde is always true on this path.
    /// </summary>
    public RangeSelection(UnionReference reference, ParseContext context, BorderStyle style) : base(context, RangeSelection.BuildOperands(reference, context, style))
    {
        this.qdb = reference.Source;
        this.qdd = this.qdb.gnr();
        this.qdc = UnionReference.IsTruthy(context, style);
        bool flag = true;
        this.qde = flag;
    }

    /// <summary>
    /// Does not set qdc; the slice methods copy it with an object initializer, otherwise the new
    /// node would keep the field's default.
    /// </summary>
    private RangeSelection(FormulaContext formula, ParseContext context, Expression2[] operands, bool flag) : base(context, operands)
    {
        this.qdb = formula;
        this.qdd = formula.gnr();
        this.qde = flag;
    }

    private static Expression2[] BuildOperands(UnionReference reference, ParseContext context, BorderStyle style)
    {
        FormulaContext formula = reference.Source;
        ArrayElement[] items = reference.Items;
        Expression2[] operands = new Expression2[items.Length];
        OperatorKind kind = formula.gnq();
        // Only these four operators get a pre-filled slot: argument 0 for Row and Column, argument
        // 2 for the lookups; the loop below skips slots already filled.
        switch (kind)
        {
            case OperatorKind.Row:
                operands[0] = RangeSelection.EvaluateReferenceArgument(items[0], context, true);
                break;
            case OperatorKind.Column:
                operands[0] = RangeSelection.EvaluateReferenceArgument(items[0], context, false);
                break;
            case OperatorKind.HLookup:
                operands[2] = RangeSelection.EvaluateIndexArgument(items[2], context, true);
                break;
            case OperatorKind.VLookup:
                operands[2] = RangeSelection.EvaluateIndexArgument(items[2], context, false);
                break;
        }

        Expression expression = formula.gnr();
        bool asArray = UnionReference.IsTruthy(context, style);
        for (int i = 0; i < items.Length; i++)
        {
            // Null items leave a null operand, except where the switch already put an error match
            // in that slot.
            if (operands[i] != null || items[i] == null)
                continue;

            BorderStyle operandStyle = expression.__n6b86b273ff34fce19d6b804e(i);
            // An Array-style position keeps the raw item wrapped in EmptyMatch unless it is an
            // Offset or Indirect call, which is evaluated like any other; asArray overrides the
            // style only on that evaluation path.
            if (operandStyle == BorderStyle.Array && !RangeSelection.IsVolatileReference(items[i]))
                operands[i] = new EmptyMatch(items[i]);
            else
                operands[i] = items[i].__n5feceb66ffc86f38d952786c(context, asArray ? BorderStyle.Array : operandStyle);
        }
        return operands;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override TokenKind Kind()
    {
        return TokenKind.Function;
    }

    protected override ArrayElement CreateSubset(int row, int column, RangeOptions options)
    {
        ArrayElement[] elements = new ArrayElement[this.gmm.Length];
        for (int i = 0; i < elements.Length; i++)
        {
            // One element per gmm entry; the style is Array for every position when qdc is set,
            // otherwise the per-position style from qdd.
            elements[i] = ArrayComparer.asfs(this.gmm[i], this.gml, this.qdc ? BorderStyle.Array : this.qdd.__n6b86b273ff34fce19d6b804e(i), row, column);
        }
        UnionReference spr = new UnionReference(this.qdb);

        spr.__n5feceb66ffc86f38d952786c(elements);
        ((ReferenceBase)spr).__n5feceb66ffc86f38d952786c(options);
        return spr;
    }

    protected override ArrayElement CreateCollection(ArrayElement[] elements, RangeOptions options)
    {
        UnionReference spr = new UnionReference(this.qdb);
        if (elements == null)
        {
            // With no elements given, one array of gmm.Length nulls is created once and reused, so
            // every such collection shares the same qdf instance.
            if (this.qdf == null)
                this.qdf = new ArrayElement[this.gmm.Length];
            elements = this.qdf;
        }
        spr.__n5feceb66ffc86f38d952786c(elements);
        ((ReferenceBase)spr).__n5feceb66ffc86f38d952786c(options);
        return spr;
    }

    public override Expression2 Slice(int index)
    {
        // A gmg of 1 returns this node unchanged; otherwise each non-null operand is sliced at
        // index and null operands stay null in the copy.
        if (this.gmg == 1)
            return this;

        Expression2[] array = new Expression2[this.gmm.Length];
        for (int i = 0; i < array.Length; i++)
        {
            if (this.gmm[i] != null)
                array[i] = this.gmm[i].__ne29c9c180c6279b0b02abd6a(index);
        }
        return new RangeSelection(this.qdb, this.gml, array, this.qde) { qdc = this.qdc };
    }

    public override Expression2 SliceFromOffset(int index)
    {
        // Same as Slice, but tests gmh and uses the other slicing call.
        if (this.gmh == 1)
            return this;

        Expression2[] array = new Expression2[this.gmm.Length];
        for (int i = 0; i < array.Length; i++)
        {
            if (this.gmm[i] != null)
                array[i] = this.gmm[i].__nc6f3ac57944a531490cd3990(index);
        }
        return new RangeSelection(this.qdb, this.gml, array, this.qde) { qdc = this.qdc };
    }

    private static bool IsVolatileReference(ArrayElement element)
    {
        // Returns true only for a function token whose operator is Offset or Indirect.
        if (element.__n0b918943df0962bc7a1824c0() != TokenKind.Function)
            return false;

        OperatorKind kind = ((UnionReference)element).Source.gnq();
        return kind == OperatorKind.Offset || kind == OperatorKind.Indirect;
    }

    private static Expression2 EvaluateReferenceArgument(ArrayElement element, ParseContext context, bool byRow)
    {
        // A missing argument becomes a match on the ssl error value instead of a null operand.
        if (element == null)
            return new EmptyMatch((ArrayElement)ErrorValues.ssl);

        // byRow picks which slicing call takes position 0 of the reference-style result: Row uses
        // the same call as SliceFromOffset, Column the one used by Slice.
        if (byRow)
            return element.__n5feceb66ffc86f38d952786c(context, BorderStyle.Reference).__nc6f3ac57944a531490cd3990(0);
        return element.__n5feceb66ffc86f38d952786c(context, BorderStyle.Reference).__ne29c9c180c6279b0b02abd6a(0);
    }

    private static Expression2 EvaluateIndexArgument(ArrayElement element, ParseContext context, bool horizontal)
    {
        // A missing lookup index yields the ssm error, unlike the ssl error used for a missing Row
        // or Column argument.
        if (element == null)
            return new EmptyMatch((ArrayElement)ErrorValues.ssm);

        Expression2 value = element.__n5feceb66ffc86f38d952786c(context, BorderStyle.Value);
        // A value passing this check is returned as is, before any count test.
        if (value.__n2c624232cdd221771294dfbb())
            return value;

        // Example: VLookup with this count at 1 and the other count at 4 keeps only element (0,0);
        // HLookup with the same counts returns the value whole.
        if (value.__n6b86b273ff34fce19d6b804e() <= 1)
        {
            if (horizontal || value.__n5feceb66ffc86f38d952786c() <= 1)
                return value;
            return new EmptyMatch(value.__n624b60c58c9d8bfb6ff1886c(0, 0));
        }

        // Both counts above 1 give the ssl error; with only this count above 1, VLookup keeps the
        // value and HLookup keeps element (0,0).
        if (value.__n5feceb66ffc86f38d952786c() > 1)
            return new EmptyMatch((ArrayElement)ErrorValues.ssl);
        if (!horizontal)
            return value;
        return new EmptyMatch(value.__n624b60c58c9d8bfb6ff1886c(0, 0));
    }
}
