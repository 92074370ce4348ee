// MetaCharacterType: written from its callers (this fragment holds no definition of it): the members the code names.
namespace Spire.Presentation
{
    public enum MetaCharacterType
    {
        DateTime = 0,
        Footer = 1,
        GenericDateTime = 2,
        Header = 3,
        RtfFormatDateTime = 4,
        SlideNumber = 5,
        SlideNumer = 6
    }
}
