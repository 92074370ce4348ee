/// <summary>
/// Three members, Zero to Two, take the implicit values 0 to 2.
/// </summary>
internal enum RowKind
{
    Zero,
    One,
    Two
}
