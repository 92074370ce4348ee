/// <summary>
/// Second follows Basic implicitly as 2, so the members are the bits 1, 2, 4 and 8, without a Flags
/// attribute.
/// </summary>
internal enum ConverterOptions
{
    Basic = 1,
    Second,
    Third = 4,
    Fourth = 8
}
