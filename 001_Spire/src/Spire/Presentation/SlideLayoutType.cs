// SlideLayoutType: written from its callers (this fragment holds no definition of it): the members the code names.
namespace Spire.Presentation
{
    public enum SlideLayoutType
    {
        Blank = 0,
        Chart = 1,
        ChartAndText = 2,
        ClipArtAndText = 3,
        Diagram = 4,
        FourObjects = 5,
        MediaAndText = 6,
        Object = 7,
        ObjectAndText = 8,
        ObjectAndTwoObject = 9,
        ObjectOverText = 10,
        Table = 11,
        TextAndChart = 12,
        TextAndClipArt = 13,
        TextAndMedia = 14,
        TextAndTwoObjects = 15,
        TextOverObject = 16,
        Title = 17,
        TitleAndObject = 18,
        TitleOnly = 19,
        TwoObjects = 20,
        TwoObjectsAndObject = 21,
        TwoObjectsAndText = 22,
        TwoObjectsOverText = 23
    }
}
