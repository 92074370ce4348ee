/// <summary>
/// Its only member, Zero, is 0, which is the same as default(EmptyKind).
/// </summary>
internal enum EmptyKind
{
    Zero
}
