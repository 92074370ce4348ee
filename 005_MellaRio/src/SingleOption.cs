/// <summary>
/// Its only member, Default, is 0, which is also what default(SingleOption) yields.
/// </summary>
internal enum SingleOption
{
    Default
}
