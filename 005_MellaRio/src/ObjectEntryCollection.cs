/// <summary>
/// Typed list of ObjectEntry items over CollectionBase's inner list, where Add returns the new
/// item's zero-based index and the indexer is read-only.
/// </summary>
internal class ObjectEntryCollection : System.Collections.CollectionBase
{
    internal ObjectEntryCollection()
    {
    }

    internal int Add(ObjectEntry entry)
    {
        InnerList.Add(entry);
        return InnerList.Count - 1;
    }

    public ObjectEntry this[int index]
    {
        get
        {
            return (ObjectEntry)InnerList[index];
        }
    }
}
