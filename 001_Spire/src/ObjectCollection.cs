/*
 * Wraps a private ArrayList: mutation is internal, while Count, the indexer and enumeration are
 * public. Each call forwards directly, so ArrayList rules hold; for example, Add returns the new
 * item's index.
 */
using System.Collections;

internal class ObjectCollection : IEnumerable
{ 
    private ArrayList items = new ArrayList();

    internal ObjectCollection() {
    }

    public int Count => items.Count;

    internal int Add(object item) {
        return items.Add(item);
    }

    internal void Insert(int index, object item) {
        items.Insert(index, item);
    }

    /// <summary>
    /// ArrayList.Remove drops only the first equal item and does nothing when the item is absent.
    /// </summary>
    internal void Remove(object item) {
        items.Remove(item);
    }

    internal void RemoveAt(int index) {
        items.RemoveAt(index);
    }

    internal void Clear() {
        items.Clear();
    }

    public object this[int index] => items[index];

    public IEnumerator GetEnumerator() {
        return items.GetEnumerator();
    }
}
