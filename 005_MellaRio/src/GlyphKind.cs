/// <summary>
/// Four members, Zero to Three, take the default values 0 to 3.
/// </summary>
internal enum GlyphKind
{
    Zero,
    One,
    Two,
    Three
}
