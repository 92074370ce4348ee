/// <summary>
/// Three members with explicit values 1, 3 and 20; none equals the default zero.
/// </summary>
internal enum ListStyle
{
    Value1 = 1,
    Value3 = 3,
    Value20 = 20
}
