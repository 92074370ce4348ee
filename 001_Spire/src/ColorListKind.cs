// ColorListKind: written from its callers (this fragment holds no definition of it): the members the code names.
internal enum ColorListKind
{
    Effect = 0,
    Fill = 1,
    Line = 2,
    TextEffect = 3,
    TextFill = 4,
    TextLine = 5
}
