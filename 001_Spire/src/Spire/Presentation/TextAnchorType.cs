// TextAnchorType: written from its callers (this fragment holds no definition of it): the members the code names.
namespace Spire.Presentation
{
    public enum TextAnchorType
    {
        None = 0,
        Bottom = 1,
        Center = 2,
        Justified = 3,
        Left = 4,
        Right = 5,
        Top = 6
    }
}
