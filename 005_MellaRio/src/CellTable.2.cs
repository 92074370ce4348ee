using System;

/// <summary>
/// Growable array of cell entries.
/// </summary>
internal partial class CellTable
{
    // in this array we'll keep links to data
    private CellEntry[] items;

    // current array capacity
    private int capacity;

    /// <summary>
    /// Default <see cref="CellTable"/> constructor.
    /// </summary>
    public CellTable()
    {
    }

    /// <summary>
    /// <see cref="CellTable"/> constructor with predefined
    /// maximal size.
    /// </summary>
    /// <param name="size"> Array maximal size.</param>
    public CellTable(int size)
    {
        if (size <= 0)
        {
            throw new ArgumentOutOfRangeException("");
        }

        capacity = size;
        items = new CellEntry[capacity];
    }

    /// <summary>
    /// Array index operator implementation.
    /// </summary>
    /// <param name="index"> Index of the element.</param>
    /// <returns> The element at the index, or null when the index is out of range.</returns>
    public CellEntry this[int index]
    {
        get
        {
            if (index < 0 || index >= capacity)
            {
                return null;
            }

            return items[index];
        }
        set
        {
            if (capacity <= index)
            {
                EnsureCapacity(index + 1);
            }

            items[index] = value;
        }
    }

    /// <summary>
    /// Increases array storage capacity.
    /// </summary>
    /// <param name="minCapacity"> Minimal new capacity.</param>
    public void EnsureCapacity(int minCapacity)
    {
        if (minCapacity <= capacity)
        {
            return;
        }

        int newCapacity = capacity * 2;
        capacity = minCapacity >= newCapacity ? minCapacity : newCapacity;
        CellEntry[] newItems = new CellEntry[capacity];
        if (items != null)
        {
            items.CopyTo(newItems, 0);
        }

        items = newItems;
    }

    /// <summary>
    /// Sets array maximal size
    /// </summary>
    /// <param name="value"> New array maximal size.</param>
    public void SetCapacity(int value)
    {
        if (value < 0)
        {
            throw new ArgumentOutOfRangeException("");
        }

        if (value >= capacity)
        {
            return;
        }

        CellEntry[] newItems = new CellEntry[value];
        Array.Copy(items, 0, newItems, 0, value);
        items = newItems;
        capacity = value;
    }

    /// <summary>
    /// Moves elements towards the end of the array and clears the freed positions.
    /// </summary>
    /// <param name="index"> Started index.</param>
    /// <param name="count"> Count of positions to free.</param>
    /// <param name="length"> Count of elements to move.</param>
    public void InsertEmpty(int index, int count, int length)
    {
        Array.Copy(items, index, items, index + count, length);
        int lastIndex = index + count;
        for (int i = index; i < lastIndex; i++)
        {
            items[i] = null;
        }
    }
}
