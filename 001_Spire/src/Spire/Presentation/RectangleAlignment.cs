// RectangleAlignment: written from its callers (this fragment holds no definition of it): the members the code names.
namespace Spire.Presentation
{
    public enum RectangleAlignment
    {
        None = 0,
        Bottom = 1,
        BottomLeft = 2,
        BottomRight = 3,
        Center = 4,
        Left = 5,
        Right = 6,
        Top = 7,
        TopLeft = 8,
        TopRight = 9
    }
}
