// LayoutFlags: written from its callers (this fragment holds no definition of it): the members the code names.
internal enum LayoutFlags
{
    NoAdjustHandles = 0,
    NoAspectRatioChange = 1,
    NoChangeAspectRatio = 2,
    NoCrop = 3,
    NoEditPoints = 4,
    NoGroup = 5,
    NoMove = 6,
    NoPointsEdit = 7,
    NoRotation = 8,
    NoSelect = 9,
    NoTextEdit = 10,
    NoUngroup = 11
}
