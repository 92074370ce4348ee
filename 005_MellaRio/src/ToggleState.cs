/// <summary>
/// Off is 0 and therefore the default value, and On is 1.
/// </summary>
internal enum ToggleState
{
    Off,
    On
}
