// TextBulletType: written from its callers (this fragment holds no definition of it): the members the code names.
namespace Spire.Presentation
{
    public enum TextBulletType
    {
        UnDefined = -2,
        NotDefined = -1,
        None = 0,
        Numbered = 1,
        Picture = 2,
        Symbol = 3
    }
}
