/// <summary>
/// Option2 shares 0 with Option0, so only two distinct values exist.
/// </summary>
internal enum ToggleState3
{
    Option0 = 0,
    Option1 = 1,
    Option2 = 0
}
