// FillType: written from its callers (this fragment holds no definition of it): the members the code names.
namespace Spire.Presentation.Converter.Entity
{
    public enum FillType
    {
        None = 0,
        Gradient = 1,
        NoFill = 2,
        NotSupported = 3,
        Pattern = 4,
        Picture = 5,
        Solid = 6,
        Texture = 7
    }
}
