/// <summary>
/// Three states numbered 0 to 2; Disabled is 0, so it is the default.
/// </summary>
internal enum ModeFlag
{
    Disabled = 0,
    Enabled = 1,
    Pending = 2,
}
