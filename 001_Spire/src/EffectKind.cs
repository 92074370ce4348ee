internal enum EffectKind : sbyte
{
    Value0,
    Value1,
    Value2
}
