/*
 * A function token that carries a start byte and an end byte as well as its return and argument
 * types, which go to the base constructors. StartIndex and the other override read those two
 * stored bytes back as integers from 0 to 255, and IsEmpty always reports false.
 */
using SpecialName = System.Runtime.CompilerServices.SpecialNameAttribute;
internal partial class IndexSpan : FunctionToken2
{
    public IndexSpan(ColumnType returnType, byte start, byte end) : base(returnType)
    {
        aldx = start;
        aldy = end;
    }
    public IndexSpan(ColumnType returnType, ColumnType firstType, ColumnType secondType, byte start, byte end) : base(returnType, firstType, secondType)
    {
        aldx = start;
        aldy = end;
    }
    public IndexSpan(ColumnType returnType, ColumnType[] firstTypes, ColumnType[] secondTypes, byte start, byte end) : base(returnType, firstTypes, secondTypes)
    {
        aldx = start;
        aldy = end;
    }
    [SpecialName]
    public override int __n5feceb66ffc86f38d952786c()
    {
        // Masking with 255 turns the stored end byte into an int from 0 to 255.
        return aldy & 255;
    }
    [SpecialName]
    public override int StartIndex()
    {
        return aldx & 255;
    }
    [SpecialName]
    public override bool IsEmpty()
    {
        return false;
    }
}
