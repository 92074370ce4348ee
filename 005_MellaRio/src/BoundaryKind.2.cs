/// <summary>
/// Seven kinds from 0 to 6, from Blank2 through Other.
/// </summary>
internal enum BoundaryKind
{
    Blank2 = 0,
    Text2 = 1,
    Error2 = 2,
    Number2 = 3,
    Missing = 4,
    Formula3 = 5,
    Other = 6
}
