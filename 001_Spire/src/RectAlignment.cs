// RectAlignment: written from its callers (this fragment holds no definition of it): the members the code names.
internal enum RectAlignment
{
    Bottom = 0,
    BottomLeft = 1,
    BottomRight = 2,
    Center = 3,
    Left = 4,
    Right = 5,
    Top = 6,
    TopLeft = 7,
    TopRight = 8
}
