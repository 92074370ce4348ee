internal partial interface IIndexedCollection
{
    /// <summary>
    /// Names of the items, alongside Count and the two indexers.
    /// </summary>
    string[] Names { get; }
    int Count { get; }
    object this[int index] { get; }
    object this[string name] { get; }
}
