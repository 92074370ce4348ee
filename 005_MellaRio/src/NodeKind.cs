internal enum NodeKind
{
    Zero,
    One,
    Two,
    Three,
    Four
}
