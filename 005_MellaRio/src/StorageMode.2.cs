/// <summary>
/// Storage modes: Default is 0, Shown is 1 and Hidden is 2.
/// </summary>
internal enum StorageMode
{
    Default = 0,
    Shown = 1,
    Hidden = 2
}
