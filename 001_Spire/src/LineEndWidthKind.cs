// LineEndWidthKind: written from its callers (this fragment holds no definition of it): the members the code names.
internal enum LineEndWidthKind
{
    Large = 0,
    Medium = 1,
    Narrow = 2,
    Small = 3,
    Wide = 4
}
