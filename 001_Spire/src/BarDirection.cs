// BarDirection: written from its callers (this fragment holds no definition of it): the members the code names.
internal enum BarDirection
{
    Bar = 0,
    Column = 1
}
