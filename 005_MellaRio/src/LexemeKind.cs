/// <summary>
/// Six members, Zero through Five, carry the implicit values 0 to 5.
/// </summary>
internal enum LexemeKind
{
    Zero,
    One,
    Two,
    Three,
    Four,
    Five
}
