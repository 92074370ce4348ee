internal enum LevelKind
{
    Value0,
    Value1,
    Value2
}
