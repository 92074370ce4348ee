/*
 * Wraps an untyped ArrayList so that items go in only as ErrorCode2 through Add and Insert and
 * come back cast in GetItem; enumeration hands out the list's own enumerator, so changing the list
 * mid-enumeration throws.
 */
using System.Collections;
using System.Collections.Generic;

[global::System.Reflection.DefaultMember("Item")]
internal class CollectionItemList : IEnumerable
{
    private readonly ArrayList items;

    internal CollectionItemList()
    {
        this.items = new ArrayList();
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public int Count()
    {
        return this.items.Count;
    }

    public int Add(ErrorCode2 item)
    {
        // Returns the zero-based index at which the item was appended.
        return this.items.Add(item);
    }

    public void Insert(int index, ErrorCode2 item)
    {
        this.items.Insert(index, item);
    }

    public void Remove(ErrorCode2 item)
    {
        // Removes only the first item equal to the argument; nothing happens if none matches.
        this.items.Remove(item);
    }

    public void RemoveAt(int index)
    {
        this.items.RemoveAt(index);
    }

    public void Clear()
    {
        this.items.Clear();
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public ErrorCode2 GetItem(int index)
    {
        // The cast holds for anything added through this class; an index outside 0 to Count-1
        // throws.
        return (ErrorCode2)this.items[index];
    }

    public IEnumerator GetEnumerator()
    {
        return this.items.GetEnumerator();
    }
}
