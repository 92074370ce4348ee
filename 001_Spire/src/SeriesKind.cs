// SeriesKind: written from its callers (this fragment holds no definition of it): the members the code names.
internal enum SeriesKind
{
    Primary = 0,
    Secondary = 1,
    Unspecified = 2,
    Unspecified1 = 3,
    Unspecified2 = 4
}
