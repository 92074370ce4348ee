internal enum ToggleState
{
    /// <summary>
    /// Two states: Off is 0 and On is 1.
    /// </summary>
    Off = 0,
    On = 1
}
