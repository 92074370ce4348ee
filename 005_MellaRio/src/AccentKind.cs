/// <summary>
/// Four members, Zero to Three, take the implicit values 0 to 3.
/// </summary>
internal enum AccentKind
{
    Zero,
    One,
    Two,
    Three
}
