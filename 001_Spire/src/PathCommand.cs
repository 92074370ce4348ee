internal enum PathCommand : byte
{
    Value0,
    Value1,
    Value2,
    Value3,
    Value4,
    Value5,
    // the names the code gives the path commands (close moveTo lnTo arcTo quadBezTo cubicBezTo), in the schema's order
    Close = 0,
    End = 0,
    MoveTo = 1,
    Line = 1,
    LineTo = 2,
    ArcTo = 3,
    QuadBezierTo = 4,
    QuadTo = 4,
    CubicBezierTo = 5
}
