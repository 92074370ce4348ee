// LineEndWidthCode: written from its callers (this fragment holds no definition of it): the members the code names.
internal enum LineEndWidthCode
{
    Medium = 0,
    Narrow = 1,
    Wide = 2
}
