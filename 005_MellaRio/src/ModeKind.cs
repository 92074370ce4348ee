/// <summary>
/// Values 0 to 4 and 6 to 8, with no 5, declared out of numeric order.
/// </summary>
internal enum ModeKind : int
{
    Mode6 = 6,
    Mode1 = 1,
    Mode3 = 3,
    Mode4 = 4,
    Mode2 = 2,
    Mode8 = 8,
    Mode7 = 7,
    Mode0 = 0,
}
