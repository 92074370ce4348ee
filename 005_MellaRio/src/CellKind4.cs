/// <summary>
/// Five named values numbered 0 through 4 in declaration order.
/// </summary>
internal enum CellKind4
{
    Primary = 0,
    Secondary = 1,
    Tertiary = 2,
    Quaternary = 3,
    Quinary = 4,
}
