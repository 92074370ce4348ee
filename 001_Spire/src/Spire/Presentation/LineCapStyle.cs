// LineCapStyle: written from its callers (this fragment holds no definition of it): the members the code names.
namespace Spire.Presentation
{
    public enum LineCapStyle
    {
        None = 0,
        Flat = 1,
        Round = 2,
        Square = 3
    }
}
