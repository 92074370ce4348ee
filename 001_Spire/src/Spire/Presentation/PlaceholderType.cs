// PlaceholderType: written from its callers (this fragment holds no definition of it): the members the code names.
namespace Spire.Presentation
{
    public enum PlaceholderType
    {
        NotDefined = -1,
        Body = 0,
        CenterTitle = 1,
        CenteredTitle = 2,
        Chart = 3,
        ClipArt = 4,
        Content = 5,
        DateAndTime = 6,
        Diagram = 7,
        Footer = 8,
        Header = 9,
        Media = 10,
        Object = 11,
        OrganizationChart = 12,
        Picture = 13,
        SlideImage = 14,
        SlideNumber = 15,
        SubTitle = 16,
        Subtitle = 17,
        Table = 18,
        Title = 19
    }
}
