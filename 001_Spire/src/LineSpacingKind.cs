// LineSpacingKind: written from its callers (this fragment holds no definition of it): the members the code names.
internal enum LineSpacingKind
{
    Default = 0
}
