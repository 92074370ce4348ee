// SmartArtStyleType: written from its callers (this fragment holds no definition of it): the members the code names.
namespace Spire.Presentation.Diagrams
{
    public enum SmartArtStyleType
    {
        ModerateEffect = 0,
        SimpleFill = 1
    }
}
