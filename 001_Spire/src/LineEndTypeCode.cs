// LineEndTypeCode: written from its callers (this fragment holds no definition of it): the members the code names.
internal enum LineEndTypeCode
{
    None = 0,
    Arrow = 1,
    Diamond = 2,
    Open = 3,
    Oval = 4,
    Stealth = 5,
    Triangle = 6
}
