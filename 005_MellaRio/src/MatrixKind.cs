/// <summary>
/// Zero to Three are 0 to 3, and Five is set explicitly to 5, which leaves 4 without a name.
/// </summary>
internal enum MatrixKind
{
    Zero,
    One,
    Two,
    Three,
    Five = 5
}
