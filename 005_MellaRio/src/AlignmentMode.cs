/// <summary>
/// Four members, Zero to Three, numbered 0 to 3 by default.
/// </summary>
internal enum AlignmentMode
{
    Zero,
    One,
    Two,
    Three
}
