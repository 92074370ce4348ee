/*
 * Wraps a List of sprᴇ items and forwards each operation to it, so index bounds, ordering and the
 * equality used by Remove and IndexOf follow List<T> rules.
 */
using System.Collections.Generic;

internal sealed class ItemCollection {
    private List<sprᴇ> items;
    [System.Runtime.CompilerServices.SpecialName]
    public int Count() {
        return items.Count;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int Capacity() {
        return items.Capacity;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetCapacity(int capacity) {
        // List<T> throws ArgumentOutOfRangeException when the capacity is set below Count.
        items.Capacity = capacity;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public sprᴇ GetItem(int index) {
        return items[index];
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetItem(int index, sprᴇ item) {
        items[index] = item;
    }
    public ItemCollection() {
        items = new List<sprᴇ>();
    }
    public ItemCollection(int capacity) {
        items = new List<sprᴇ>(capacity);
    }
    public void Add(sprᴇ item) {
        items.Add(item);
    }
    public void AddRange(ItemCollection other) {
        // other.Count() is re-read on each pass, so passing this same collection keeps the loop
        // growing with every Add.
        for (int i = 0; i < other.Count(); i++) {
            items.Add(other.GetItem(i));
        }
    }
    public void Remove(sprᴇ item) {
        // Removes only the first equal item and does nothing when none is present.
        items.Remove(item);
    }
    public void Sort(IComparer<sprᴇ> comparer) {
        // List<T>.Sort is not stable, so items the comparer ranks equal may change their relative
        // order.
        items.Sort(comparer);
    }
    public void AddRange(sprᴇ[] array) {
        for (int i = 0; i < array.Length; i++) {
            items.Add(array[i]);
        }
    }
    public void Insert(int index, sprᴇ item) {
        items.Insert(index, item);
    }
    public int IndexOf(sprᴇ item) {
        return items.IndexOf(item);
    }
    public void RemoveRange(int index, int count) {
        items.RemoveRange(index, count);
    }
    public void Reverse() {
        items.Reverse();
    }
    public void Clear() {
        items.Clear();
    }
}
