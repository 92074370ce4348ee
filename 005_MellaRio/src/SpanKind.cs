/// <summary>
/// Four members, Zero to Three, hold the implicit values 0 to 3.
/// </summary>
internal enum SpanKind
{
    Zero,
    One,
    Two,
    Three
}
