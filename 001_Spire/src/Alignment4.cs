// Alignment4: written from its callers (this fragment holds no definition of it): the members the code names.
internal enum Alignment4
{
    Center = 0,
    Distributed = 1,
    Exponential = 2,
    Justify = 3,
    Left = 4,
    Linear = 5,
    Logarithmic = 6,
    MovingAverage = 7,
    Polynomial = 8,
    Power = 9,
    RadiusX = 10,
    RadiusY = 11,
    Right = 12,
    Rotation = 13,
    ScaleX = 14,
    ScaleY = 15,
    Skew = 16,
    Top = 17
}
