internal enum PathCommand : byte
{
    Value0,
    Value1,
    Value2,
    Value3,
    Value4,
    Value5
}
