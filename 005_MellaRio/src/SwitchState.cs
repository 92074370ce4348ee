/// <summary>
/// Two states, 0 and 1, with Option0 as the default.
/// </summary>
internal enum SwitchState
{
    Option0 = 0,

    Option1 = 1
}
