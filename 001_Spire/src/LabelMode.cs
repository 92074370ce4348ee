// LabelMode: written from its callers (this fragment holds no definition of it): the members the code names.
internal enum LabelMode
{
    CategoryAxis = 0,
    Custom = 1,
    Fixed = 2,
    FixedValue = 3,
    HorizontalAxis = 4,
    Percent = 5,
    Percentage = 6,
    Standard = 7,
    VerticalAxis = 8
}
