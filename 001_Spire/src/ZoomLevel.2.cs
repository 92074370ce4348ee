internal enum ZoomLevel
{
    Value0 = 0,
    Value1,
    Value2
}
