// FillFormatType: written from its callers (this fragment holds no definition of it): the members the code names.
namespace Spire.Presentation.Drawing
{
    public enum FillFormatType
    {
        UnDefined = -1,
        None = 0,
        Gradient = 1,
        Group = 2,
        Pattern = 3,
        Picture = 4,
        Solid = 5
    }
}
