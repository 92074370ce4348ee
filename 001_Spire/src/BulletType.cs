// BulletType: written from its callers (this fragment holds no definition of it): the members the code names.
internal enum BulletType
{
    None = 0,
    Kind5 = 1
}
