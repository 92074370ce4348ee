// TickLabelPositionType: written from its callers (this fragment holds no definition of it): the members the code names.
namespace Spire.Presentation.Charts
{
    public enum TickLabelPositionType
    {
        TickLabelPositionHigh = 0,
        TickLabelPositionLow = 1,
        TickLabelPositionNextToAxis = 2,
        TickLabelPositionNone = 3
    }
}
