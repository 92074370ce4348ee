// AnchorValue: written from its callers (this fragment holds no definition of it): the members the code names.
internal enum AnchorValue
{
    Bottom = 0,
    BottomBaseline = 1,
    BottomCentered = 2,
    BottomCenteredBaseline = 3,
    Center = 4,
    Justified = 5,
    Middle = 6,
    MiddleCentered = 7,
    Top = 8,
    TopBaseline = 9,
    TopCentered = 10,
    TopCenteredBaseline = 11
}
