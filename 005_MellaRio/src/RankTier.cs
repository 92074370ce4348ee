/// <summary>
/// Three values numbered 1 to 3, so a zero default names no member.
/// </summary>
internal enum RankTier
{
    Value0 = 1,
    Value1,
    Value2
}
