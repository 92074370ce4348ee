// LineEndKind: written from its callers (this fragment holds no definition of it): the members the code names.
internal enum LineEndKind
{
    None = 0,
    Arrow = 1,
    Diamond = 2,
    DiamondArrowHead = 3,
    NoEndArrowHead = 4,
    NoneArrowHead = 5,
    Open = 6,
    OpenArrowHead = 7,
    Oval = 8,
    OvalArrowHead = 9,
    Stealth = 10,
    StealthArrowHead = 11,
    Triangle = 12
}
