// SmartArtColorType: written from its callers (this fragment holds no definition of it): the members the code names.
namespace Spire.Presentation.Diagrams
{
    public enum SmartArtColorType
    {
        ColoredFillAccent1 = 0
    }
}
