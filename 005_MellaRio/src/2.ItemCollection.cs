/*
 * Holds CollectionItem values in CollectionBase's InnerList and reads them back by index.
 */
using System.Collections;

internal class ItemCollection : CollectionBase
{
    public CollectionItem this[int index]
    {
        get { return ((CollectionItem)(InnerList[index])); } }

    internal void Add(CollectionItem value)
    {
        // Adding through InnerList skips CollectionBase's OnInsert and OnValidate hooks.
        InnerList.Add(value);
    }
}
