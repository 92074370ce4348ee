// LineEndLength: written from its callers (this fragment holds no definition of it): the members the code names.
namespace Spire.Presentation
{
    public enum LineEndLength
    {
        None = 0,
        Long = 1,
        Medium = 2,
        Short = 3
    }
}
