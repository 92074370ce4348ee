// LineEndLengthKind: written from its callers (this fragment holds no definition of it): the members the code names.
internal enum LineEndLengthKind
{
    Large = 0,
    Long = 1,
    Medium = 2,
    Short = 3,
    Small = 4
}
