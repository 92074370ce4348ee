/*
 * A List<T> of reference items whose indexer reads null for an out-of-range index and, on write,
 * first pads the list with nulls up to the index. It copies itself in two ways: DeepClone clones
 * items that implement ICloneable, and Clone(parent) hands the parent to items that implement
 * ICloneParent. Any other item is put in the copy by reference.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core;

internal class CloneableList<T> : List<T>, ICloneParent where T : class
{
    public CloneableList()
    {
    }

    public CloneableList(ICollection<T> items) : base(items)
    {
    }

    /// <summary>
    /// This hides the List&lt;T&gt; indexer, so code that uses the list as List&lt;T&gt; or
    /// IList&lt;T&gt; gets the base indexer, which throws.
    /// </summary>
    public new T this[int index]
    {
        get
        {
            if (index >= Count || index < 0)
            {
                return default(T);
            }
            return base[index];
        }
        set
        {
            // Example: with Count 2, setting index 4 calls ExtendTo(5), which adds three nulls. A
            // negative index adds nothing, and the base setter rejects it.
            ExtendTo(index + 1);
            base[index] = value;
        }
    }

    public object DeepClone()
    {
        CloneableList<T> result = new CloneableList<T>();
        foreach (T item in this)
        {
            ICloneable cloneable = item as ICloneable;
            T copy;
            if (cloneable != null)
            {
                copy = (T)cloneable.Clone();
            }
            else
            {
                copy = item;
            }
            result.Add(copy);
        }
        return result;
    }

    public object Clone(object parent)
    {
        CloneableList<T> result = new CloneableList<T>();
        foreach (T item in this)
        {
            T copy = item;
            ICloneParent cloneable = copy as ICloneParent;
            if (cloneable != null)
            {
                copy = (T)cloneable.Clone(parent);
            }
            result.Add(copy);
        }
        return result;
    }

    public void ExtendTo(int count)
    {
        int current = Count;
        if (current < count)
        {
            AddRange(new T[count - current]);
        }
    }
}
