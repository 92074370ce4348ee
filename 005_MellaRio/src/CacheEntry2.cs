/// <summary>
/// Mutable holder grouping a value with its record node, cell, index, position and changed flag.
/// </summary>
internal class CacheEntry2
{
    #region Public and internal members

    internal RecordNode Handle = null;
    internal int Index = 0;
    internal object Value = null;
    internal bool IsChanged = false;
    internal int Position = 0;
    internal Cell4 Cell = null;

    #endregion
}
