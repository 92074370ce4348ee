internal partial interface IItemCollection
{
    /// <summary>
    /// Item access is read-only; no setter is declared.
    /// </summary>
    CellRecord3 this[int A_0] { get; }
    int Count { get; }
    CellRecord3 Find(object A_0);
    void AddItems(params object[] A_0);
}
