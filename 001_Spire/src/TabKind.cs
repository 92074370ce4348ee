/// <summary>
/// Ten int-backed members with consecutive values 0 through 9.
/// </summary>
internal enum TabKind
{
    Value0,
    Value1,
    Value2,
    Value3,
    Value4,
    Value5,
    Value6,
    Value7,
    Value8,
    Value9
}
