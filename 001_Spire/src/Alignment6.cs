// Alignment6: written from its callers (this fragment holds no definition of it): the members the code names.
internal enum Alignment6
{
    None = 0,
    Cross = 1,
    Descending = 2,
    Hidden = 3,
    In = 4,
    Inside = 5,
    Out = 6,
    Outside = 7,
    const_0 = 8,
    const_1 = 9,
    const_2 = 10,
    const_3 = 11
}
