// VerticalTextType: written from its callers (this fragment holds no definition of it): the members the code names.
namespace Spire.Presentation
{
    public enum VerticalTextType
    {
        None = 0,
        EastAsianVertical = 1,
        Horizontal = 2,
        MongolianVertical = 3,
        Vertical = 4,
        Vertical270 = 5,
        WordArtVertical = 6,
        WordArtVerticalRightToLeft = 7
    }
}
