// GradientStyle: written from its callers (this fragment holds no definition of it): the members the code names.
namespace Spire.Presentation.Drawing
{
    public enum GradientStyle
    {
        None = 0,
        FromCenter = 1,
        FromCorner1 = 2,
        FromCorner2 = 3,
        FromCorner3 = 4,
        FromCorner4 = 5
    }
}
