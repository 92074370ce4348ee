// LineJoinKind: written from its callers (this fragment holds no definition of it): the members the code names.
internal enum LineJoinKind
{
    Bevel = 0,
    Miter = 1,
    Round = 2
}
