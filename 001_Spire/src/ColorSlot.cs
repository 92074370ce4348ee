// ColorSlot: written from its callers (this fragment holds no definition of it): the members the code names.
internal enum ColorSlot
{
    Default = 0,
    Accent1 = 1,
    DarkShade = 2,
    Dash = 3,
    DashDot = 4,
    DashDotDot = 5,
    Dot = 6,
    LightShade = 7,
    LongDash = 8,
    LongDashDot = 9,
    LongDashDotDot = 10,
    MediumShade = 11,
    // No fill is 0: the chart layouts test a fill type against 0 ((int)GetFillType() != 0).
    NoFill = 0,
    RoundDot = 13,
    Solid = 14,
    SquareDot = 15
}
