// LineDashStyleType: written from its callers (this fragment holds no definition of it): the members the code names.
namespace Spire.Presentation
{
    public enum LineDashStyleType
    {
        None = 0,
        Custom = 1,
        Dash = 2,
        DashDot = 3,
        Dot = 4,
        LargeDash = 5,
        LargeDashDot = 6,
        LargeDashDotDot = 7,
        Solid = 8,
        SystemDash = 9,
        SystemDashDot = 10,
        SystemDashDotDot = 11,
        SystemDot = 12
    }
}
