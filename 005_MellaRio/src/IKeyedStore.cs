/// <summary>
/// Holds objects under integer keys and reads them by key through Lookup or by position through
/// FetchEntry and PeekAt.
/// </summary>
internal interface IKeyedStore
{
    // Methods
    object Lookup(int key);
    int GetStyleOwner();
    void FetchEntry(int index, out int key, out object value);
    object PeekAt(int index);
    void StoreAt(int key, object value);
    void Clear();
}
