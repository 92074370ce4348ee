/// <summary>
/// Implicit values 0 to 2; default(ShapeKind3) is Value0.
/// </summary>
internal enum ShapeKind3
{
    Value0,
    Value1,
    Value2,

    // The Office drawing shape types the 97-2003 preset painters draw (PresetShape5 tests Arc, 19).
    Arrow = 13,
    Arc = 19,
    BentConnector5 = 36,
    CurvedConnector3 = 38,
    AccentCallout1 = 44,
    AccentBorderCallout1 = 50,
    AccentBorderCallout2 = 51,
    AccentBorderCallout3 = 52,
    NoSmoking = 57,
    WedgeEllipseCallout = 63,
    BentArrow = 91,
    BlockArc = 95,
    CircularArrow = 99,
    CurvedUpArrow = 104,
    EllipseRibbon = 107,
    EllipseRibbon2 = 108,
    BracketPair = 185,
    BracePair = 186
}
