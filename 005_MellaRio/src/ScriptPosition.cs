/// <summary>
/// Five members, Zero to Four, carry the default values 0 through 4.
/// </summary>
internal enum ScriptPosition
{
    Zero,
    One,
    Two,
    Three,
    Four
}
