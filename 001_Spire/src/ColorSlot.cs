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
    NoFill = 12,
    RoundDot = 13,
    Solid = 14,
    SquareDot = 15
}
