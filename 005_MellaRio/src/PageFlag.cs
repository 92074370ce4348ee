/// <summary>
/// Two values: Default is 0 and Alternate is the single bit 8.
/// </summary>
internal enum PageFlag : int
{
    Default = 0,
    Alternate = 8,
}
