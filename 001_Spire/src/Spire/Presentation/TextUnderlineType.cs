// TextUnderlineType: written from its callers (this fragment holds no definition of it): the members the code names.
namespace Spire.Presentation
{
    public enum TextUnderlineType
    {
        UnDefined = -1,
        None = 0,
        Dashed = 1,
        DotDash = 2,
        DotDotDash = 3,
        Dotted = 4,
        Double = 5,
        DoubleWavy = 6,
        Heavy = 7,
        HeavyDashed = 8,
        HeavyDotDash = 9,
        HeavyDotDotDash = 10,
        HeavyDotted = 11,
        HeavyLongDashed = 12,
        HeavyWavy = 13,
        LongDashed = 14,
        Single = 15,
        Wavy = 16,
        Words = 17
    }
}
