// TextLineStyle: written from its callers (this fragment holds no definition of it): the members the code names.
namespace Spire.Presentation
{
    public enum TextLineStyle
    {
        None = 0,
        Single = 1,
        ThickBetweenThin = 2,
        ThickThin = 3,
        ThinThick = 4,
        ThinThin = 5
    }
}
