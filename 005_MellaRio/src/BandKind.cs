/// <summary>
/// Six int-backed values, Band0 through Band5, numbered 0 to 5.
/// </summary>
internal enum BandKind : int
{
    Band0 = 0,
    Band1 = 1,
    Band2 = 2,
    Band3 = 3,
    Band4 = 4,
    Band5 = 5,
}
