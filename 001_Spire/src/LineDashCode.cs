// LineDashCode: written from its callers (this fragment holds no definition of it): the members the code names.
internal enum LineDashCode
{
    Dash = 0,
    DashDot = 1,
    DashDotDot = 2,
    Dot = 3,
    LargeDash = 4,
    LargeDashDot = 5,
    LongDash = 6,
    LongDashDot = 7,
    LongDashDotDot = 8,
    Solid = 9,
    SystemDash = 10,
    SystemDashDot = 11,
    SystemDashDotDot = 12,
    SystemDot = 13
}
