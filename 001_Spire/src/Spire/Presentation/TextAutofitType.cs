// TextAutofitType: written from its callers (this fragment holds no definition of it): the members the code names.
namespace Spire.Presentation
{
    public enum TextAutofitType
    {
        UnDefined = -1,
        None = 0,
        Normal = 1,
        Shape = 2
    }
}
