/// <summary>
/// Three members, Zero to Two, carry the default values 0 through 2.
/// </summary>
internal enum StateKind
{
    Zero,
    One,
    Two
}
