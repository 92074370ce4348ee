// FormatProperty: written from its callers (this fragment holds no definition of it): the members the code names.
internal enum FormatProperty
{
    AspectRatio = 0,
    Height = 1,
    HeightFactor = 2,
    OffsetX = 3,
    OffsetY = 4,
    RelativeX = 5,
    RelativeY = 6,
    ScaleX = 7,
    ScaleY = 8,
    Width = 9,
    WidthFactor = 10
}
