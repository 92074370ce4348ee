/// <summary>
/// Four int values, Tier0 through Tier3, numbered 0 to 3.
/// </summary>
internal enum TierKind : int
{
    Tier0 = 0,
    Tier1 = 1,
    Tier2 = 2,
    Tier3 = 3,
}
