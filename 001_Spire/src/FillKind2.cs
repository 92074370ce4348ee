// FillKind2: written from its callers (this fragment holds no definition of it): the members the code names.
internal enum FillKind2
{
    None = 0,
    Center = 1,
    Connection = 2,
    Corner1 = 3,
    Corner2 = 4,
    Corner3 = 5,
    Corner4 = 6,
    Data = 7,
    Document = 8,
    FromCenter = 9,
    FromCorner1 = 10,
    FromCorner2 = 11,
    FromCorner3 = 12,
    FromCorner4 = 13,
    Linear = 14,
    Node = 15,
    OneColor = 16,
    Path = 17,
    PresentationParentOf = 18,
    Preset = 19,
    Radial = 20,
    Rectangle = 21,
    Shape = 22,
    TwoColors = 23
}
