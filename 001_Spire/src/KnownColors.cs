// KnownColors: written from its callers (this fragment holds no definition of it): the members the code names.
internal enum KnownColors
{
    Aqua = 0,
    Black = 1,
    Blue = 2,
    Fuchsia = 3,
    Gray = 4,
    Green = 5,
    Lime = 6,
    Maroon = 7,
    Navy = 8,
    Olive = 9,
    Purple = 10,
    Red = 11,
    Silver = 12,
    Teal = 13,
    White = 14,
    Yellow = 15
}
