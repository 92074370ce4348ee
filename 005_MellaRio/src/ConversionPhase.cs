/// <summary>
/// Six members, Zero to Five, are numbered 0 through 5 implicitly.
/// </summary>
internal enum ConversionPhase
{
    Zero,
    One,
    Two,
    Three,
    Four,
    Five
}
