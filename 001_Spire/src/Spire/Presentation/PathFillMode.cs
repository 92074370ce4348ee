// PathFillMode: written from its callers (this fragment holds no definition of it): the members the code names.
namespace Spire.Presentation
{
    public enum PathFillMode
    {
        None = 0,
        Darken = 1,
        DarkenLess = 2,
        Lighten = 3,
        LightenLess = 4,
        Normal = 5
    }
}
