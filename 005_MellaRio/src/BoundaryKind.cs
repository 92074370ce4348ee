/// <summary>
/// Four members, Zero through Three, carry the default values 0 to 3.
/// </summary>
internal enum BoundaryKind
{
    Zero,
    One,
    Two,
    Three
}
