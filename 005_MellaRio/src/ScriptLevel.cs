/// <summary>
/// Four members, Zero through Three, are numbered 0 to 3 by default.
/// </summary>
internal enum ScriptLevel
{
    Zero,
    One,
    Two,
    Three
}
