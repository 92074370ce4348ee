// DashPatternKind: written from its callers (this fragment holds no definition of it): the members the code names.
internal enum DashPatternKind
{
    Dash = 0,
    DashDot = 1,
    Dot = 2,
    LargeDash = 3,
    LargeDashDot = 4,
    LargeDashDotDot = 5,
    Solid = 6,
    SystemDash = 7,
    SystemDashDot = 8,
    SystemDashDotDot = 9,
    SystemDot = 10
}
