// LabelPlacement: written from its callers (this fragment holds no definition of it): the members the code names.
internal enum LabelPlacement
{
    Default = 0,
    Above = 1,
    Below = 2,
    BestFit = 3,
    Bottom = 4,
    Center = 5,
    DEFAULT = 6,
    InsideBase = 7,
    InsideEnd = 8,
    Kind1 = 9,
    Kind4 = 10,
    Kind8 = 11,
    Left = 12,
    Outside = 13,
    OutsideEnd = 14,
    Right = 15,
    TRIANGULAR = 16,
    Top = 17
}
