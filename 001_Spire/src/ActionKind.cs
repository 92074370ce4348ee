// ActionKind: written from its callers (this fragment holds no definition of it): the members the code names.
internal enum ActionKind
{
    None = 0,
    Automatic = 1,
    Circle = 2,
    Dash = 3,
    Diamond = 4,
    Dot = 5,
    Enlarge = 6,
    Kind1 = 7,
    LongDash = 8,
    Plus = 9,
    ShortDash = 10,
    Square = 11,
    Star = 12,
    Triangle = 13,
    X = 14
}
