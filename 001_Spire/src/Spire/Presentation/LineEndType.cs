// LineEndType: written from its callers (this fragment holds no definition of it): the members the code names.
namespace Spire.Presentation
{
    public enum LineEndType
    {
        UnDefined = -1,
        None = 0,
        Diamond = 1,
        NoEnd = 2,
        Oval = 3,
        Stealth = 4,
        StealthArrow = 5,
        Triangle = 6,
        TriangleArrowHead = 7
    }
}
