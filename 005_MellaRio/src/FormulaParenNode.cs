/*
 * Formula node for a bracketed group. Evaluation, binding and expression building are all
 * delegated to the node from ter(). When printed in bracketed form, it writes the nodes from tep()
 * and ter() between a pair of brackets. A fixed string-table entry is what it appends for the
 * plain text form.
 */
using System.Linq;
using System.Text;
using MellaRio.Core.Parser.FormulaStruct.TokenArray.NomalTokens;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;


#pragma warning disable 169
#pragma warning disable 649
#pragma warning disable 67
#pragma warning disable 168
#pragma warning disable 414
#pragma warning disable 219
#pragma warning disable 1591

internal class FormulaParenNode : FormulaToken4
{
    [System.Runtime.CompilerServices.SpecialName]
    public override byte GetRecordId()
    {
        return 0x15;
    }

    public bool IsOptional()
    {
        return true;
    }

    public override void __n5feceb66ffc86f38d952786c(System.Text.StringBuilder A_0, FormulaContext A_1)
    {
        int stringId = 18;

        A_0.Append(RecordTableEnumerator.b("", stringId));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int __n5feceb66ffc86f38d952786c()
    {
        // Returns 0, where the leaf node returns 6 for the same override.
        return 0x00;
    }

    public override BindingOptions Evaluate(FormulaContext A_0)
    {
        // With no inner node, evaluation falls back to BindingOptions.Value instead of failing.
        Cell inner = this.ter();

        if (inner == null)
        {
            return BindingOptions.Value;
        }

        return inner.__n5feceb66ffc86f38d952786c(A_0);
    }

    protected override Cell __n5feceb66ffc86f38d952786c(FormulaContext A_0)
    {
        Cell inner = this.ter();

        // Binding passes straight through to the inner node's Bind, so the bracket node itself
        // disappears from the bound result.
        if (inner == null)
        {
            return null;
        }

        return inner.Bind(A_0);
    }

    public override Expression __n5feceb66ffc86f38d952786c(FormulaContext A_0, BindingOptions A_1)
    {
        Cell inner = this.ter();

        // A missing inner node yields an EmptyRange rather than null, so callers always receive an
        // expression object.
        if (inner == null)
        {
            return new EmptyRange((Cell)null);
        }

        return inner.__n5feceb66ffc86f38d952786c(A_0, A_1);
    }

    public override void AppendParenthesized(System.Text.StringBuilder A_0, FormulaContext A_1)
    {
        A_0.Append('(');

        // tep() is written before ter(), and each is skipped when null. A node with neither
        // therefore prints as "()".
        Cell node = this.tep();

        if (node != null)
        {
            node.__n785f3ec7eb32f30b90cd0fcf(A_0, A_1);
        }

        node = this.ter();

        if (node != null)
        {
            node.__n785f3ec7eb32f30b90cd0fcf(A_0, A_1);
        }

        A_0.Append(')');
    }
}
