// OptionalBoolean: written from its callers (this fragment holds no definition of it): the members the code names.
internal enum OptionalBoolean
{
    NotDefined = -3,
    Undefined = -2,
    Null = -1,
    False = 0,
    NotSet = 1,
    True = 2
}
