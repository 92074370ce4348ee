internal enum StateKind
{
    Value0,
    Value1,
    Value2
}
