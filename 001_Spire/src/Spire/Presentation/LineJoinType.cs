// LineJoinType: written from its callers (this fragment holds no definition of it): the members the code names.
namespace Spire.Presentation
{
    public enum LineJoinType
    {
        None = 0,
        Bevel = 1,
        Miter = 2,
        Round = 3
    }
}
