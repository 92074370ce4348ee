/// <summary>
/// Two members: Zero, which is 0 and the default, and One, which is 1.
/// </summary>
internal enum ColumnAlign
{
    Zero,
    One
}
