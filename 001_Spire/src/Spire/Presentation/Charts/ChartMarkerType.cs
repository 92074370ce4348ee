// ChartMarkerType: written from its callers (this fragment holds no definition of it): the members the code names.
namespace Spire.Presentation.Charts
{
    public enum ChartMarkerType
    {
        UnDefined = -1,
        None = 0,
        Circle = 1,
        Dash = 2,
        Diamond = 3,
        Dot = 4,
        Picture = 5,
        Square = 6,
        Star = 7,
        Triangle = 8,
        X = 9
    }
}
