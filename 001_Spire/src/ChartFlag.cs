// ChartFlag: written from its callers (this fragment holds no definition of it): the members the code names.
internal enum ChartFlag
{
    None = 0,
    Auto = 1,
    Circle = 2,
    Dash = 3,
    Diamond = 4,
    Dot = 5,
    Picture = 6,
    Plus = 7,
    Square = 8,
    Star = 9,
    Triangle = 10,
    X = 11
}
