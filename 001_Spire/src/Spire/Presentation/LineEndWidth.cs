// LineEndWidth: written from its callers (this fragment holds no definition of it): the members the code names.
namespace Spire.Presentation
{
    public enum LineEndWidth
    {
        None = 0,
        Medium = 1,
        Narrow = 2,
        Wide = 3
    }
}
