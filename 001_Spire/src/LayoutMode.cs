// LayoutMode: written from its callers (this fragment holds no definition of it): the members the code names.
internal enum LayoutMode
{
    None = 0,
    Cross = 1,
    Flat = 2,
    Flip = 3,
    Inside = 4,
    Left = 5,
    Outside = 6,
    Right = 7,
    Rotate90 = 8,
    Stacked = 9
}
