/// <summary>
/// Signed step of +1 for Forward and -1 for Backward, usable as a multiplier once cast to int.
/// </summary>
internal enum Direction : int
{
    Forward = 1,
    Backward = -1
}
