// LineEndLengthCode: written from its callers (this fragment holds no definition of it): the members the code names.
internal enum LineEndLengthCode
{
    Long = 0,
    Medium = 1,
    Short = 2
}
