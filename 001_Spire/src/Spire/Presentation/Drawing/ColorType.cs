// ColorType: written from its callers (this fragment holds no definition of it): the members the code names.
namespace Spire.Presentation.Drawing
{
    public enum ColorType
    {
        NotDefined = -1,
        None = 0,
        HSL = 1,
        KnownColor = 2,
        RGB = 3,
        Rgb = 4,
        Scheme = 5
    }
}
