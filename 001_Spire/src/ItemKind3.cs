// ItemKind3: written from its callers (this fragment holds no definition of it): the members the code names.
internal enum ItemKind3
{
    Alternate = 0,
    Body = 1,
    CenterBody = 2,
    CenterTitle = 3,
    HalfBody = 4,
    Notes = 5,
    Other = 6,
    Primary = 7,
    QuarterBody = 8,
    Secondary = 9,
    Shared = 10,
    Slide = 11,
    Title = 12,
    ben = 13,
    bep = 14,
    ber = 15,
    bet = 16,
    bew = 17
}
