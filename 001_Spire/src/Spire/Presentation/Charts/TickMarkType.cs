// TickMarkType: written from its callers (this fragment holds no definition of it): the members the code names.
namespace Spire.Presentation.Charts
{
    public enum TickMarkType
    {
        TickMarkCross = 0,
        TickMarkInside = 1,
        TickMarkNone = 2,
        TickMarkOutside = 3
    }
}
