/// <summary>
/// Four int values, Phase0 through Phase3, numbered 0 to 3.
/// </summary>
internal enum PhaseKind : int
{
    Phase0 = 0,
    Phase1 = 1,
    Phase2 = 2,
    Phase3 = 3,
}
