// TextCapType and TextStrikethroughType: written from their callers (this fragment holds no definition of them): the
// members the code names; None, Small/Single, All in the order of the schema's value lists that their converters index.
namespace Spire.Presentation
{
    public enum TextCapType
    {
        UnDefined = -1,
        None = 0,
        Small = 1,
        All = 2
    }

    public enum TextStrikethroughType
    {
        UnDefined = -1,
        None = 0,
        Single = 1
    }
}
