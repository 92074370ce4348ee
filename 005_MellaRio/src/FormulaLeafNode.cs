/*
 * Formula tree leaf that appends whatever the context's gwk() returns when rendered. Binding and
 * resolving both return the leaf itself. Turning it into an expression wraps it, together with the
 * context and options it was given, in a WrappedExpression.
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

internal class FormulaLeafNode : FormulaToken4
{
    [System.Runtime.CompilerServices.SpecialName]
    public override byte GetRecordId()
    {
        return 0x10;
    }

    public override void __n5feceb66ffc86f38d952786c(System.Text.StringBuilder A_0, FormulaContext A_1)
    {
        A_0.Append(A_1.gwk());
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int __n5feceb66ffc86f38d952786c()
    {
        return 0x06;
    }

    public override Cell Bind(FormulaContext A_0)
    {
        // Returning this means binding never descends or substitutes anything, so the leaf stays
        // in the tree unchanged.
        return this;
    }

    protected override Cell __n5feceb66ffc86f38d952786c(FormulaContext A_0)
    {
        return this;
    }

    public override Expression __n5feceb66ffc86f38d952786c(FormulaContext A_0, BindingOptions A_1)
    {
        return new WrappedExpression(this, A_0, A_1);
    }
}
