// DataLabelShapeType: written from its callers (this fragment holds no definition of it): the members the code names.
namespace Spire.Presentation.Charts
{
    public enum DataLabelShapeType
    {
        None = 0,
        AccentCallout1 = 1,
        AccentCallout2 = 2,
        DownArrowCallout = 3,
        LeftArrowCallout = 4,
        LineCallout1 = 5,
        LineCallout2 = 6,
        Oval = 7,
        OvalCallout = 8,
        Rectangle = 9,
        RectangularCallout = 10,
        RightArrowCallout = 11,
        RoundedRectangle = 12,
        RoundedRectangularCallout = 13,
        UpArrowCallout = 14
    }
}
