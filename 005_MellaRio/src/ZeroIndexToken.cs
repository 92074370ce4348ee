/*
 * A formula token with id 12 and length 5 whose index check accepts zero and any positive index.
 */
using System.Text;

internal class ZeroIndexToken : TokenBase
{
    public override byte GetTokenId()
    {
        return 12;
    }

    public override void AppendText(StringBuilder builder, EvalContext context)
    {
        builder.Append(MellaRio.Core.Spreadsheet.Collections.BordersCollectionArrayWrapper.b("", 0));
    }

    public override int GetLength()
    {
        return 5;
    }

    protected override bool IsValidIndex(int index)
    {
        // Only negative indexes are rejected.
        return index >= 0;
    }

    public ZeroIndexToken()
    {
    }
}
