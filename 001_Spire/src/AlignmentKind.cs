internal enum AlignmentKind
{
    Value0 = 0,
    Value1,
    Value2,
    Value3
}
