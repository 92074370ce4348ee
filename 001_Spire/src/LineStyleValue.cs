// LineStyleValue: written from its callers (this fragment holds no definition of it): the members the code names.
internal enum LineStyleValue
{
    Single = 0,
    ThickBetweenThin = 1,
    ThickThin = 2,
    ThinThick = 3,
    ThinThin = 4
}
