// SeriesRange: written from its callers (this fragment holds no definition of it): the members the code names.
internal enum SeriesRange
{
    Days = 0,
    Months = 1,
    Years = 2
}
