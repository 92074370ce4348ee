// TextAlignmentType: written from its callers (this fragment holds no definition of it): the members the code names.
namespace Spire.Presentation
{
    public enum TextAlignmentType
    {
        None = 0,
        Center = 1,
        Justify = 2,
        Left = 3,
        Right = 4
    }
}
