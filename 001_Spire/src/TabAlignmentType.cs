// TabAlignmentType: written from its callers (this fragment holds no definition of it): the members the code names.
internal enum TabAlignmentType
{
    Center = 0,
    Decimal = 1,
    Left = 2,
    Right = 3
}
