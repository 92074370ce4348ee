internal partial class ItemRecord
{
    /// <summary>
    /// Plain writable fields, visible across the assembly; strings default to null, Index to zero.
    /// </summary>
    internal int Index;
    internal string Title;
    internal string Description;
}
