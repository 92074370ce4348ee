/// <summary>
/// Two-state setting whose zero default is Disabled.
/// </summary>
internal enum ToggleMode
{
    Disabled,
    Enabled,
}
