// MotionPathPointsType: written from its callers (this fragment holds no definition of it): the members the code names.
internal enum MotionPathPointsType
{
    None = 0,
    Auto = 1,
    Corner = 2,
    CurveAuto = 3,
    CurveCorner = 4,
    CurveSmooth = 5,
    CurveStraight = 6,
    Smooth = 7,
    Straight = 8
}
