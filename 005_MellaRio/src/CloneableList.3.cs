/*
 * A list of reference-type items that can copy itself and gives lenient indexed access. DeepCopy
 * clones each item that implements ICloneable. Clone(parent) clones each item that implements
 * ICloneParent and passes the same parent down to it. Items of neither kind go into the new list
 * as the same reference. GetItem returns null for any index outside the list, and SetItem first
 * grows the list with null entries through PadTo so that the index exists.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using MellaRio.Core;

[DefaultMember("Item")]
internal class CloneableList<T0> : List<T0>, ICloneParent where T0 : class
{
    public CloneableList()
    {
    }

    public CloneableList(ICollection<T0> items) : base(items)
    {
    }

    public object DeepCopy()
    {
        CloneableList<T0> copy = new CloneableList<T0>();
        IEnumerator<T0> enumerator = this.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                T0 current = enumerator.Current;
                T0 item = ((current as ICloneable) == null)
                    ? current
                    : ((T0) ((ICloneable) (T0) current).Clone());
                copy.Add(item);
            }
        }
        finally
        {
            enumerator.Dispose();
        }

        return copy;
    }

    public object Clone(object parent)
    {
        CloneableList<T0> copy = new CloneableList<T0>();
        IEnumerator<T0> enumerator = this.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                ICloneParent cloneParent = enumerator.Current as ICloneParent;
                T0 item = (cloneParent != null)
                    ? ((T0) cloneParent.Clone(parent))
                    : enumerator.Current;
                copy.Add(item);
            }
        }
        finally
        {
            enumerator.Dispose();
        }

        return copy;
    }

    [SpecialName]
    public T0 GetItem(int index)
    {
        if (index >= 0 && index < this.Count)
        {
            return base[index];
        }

        return default(T0);
    }

    [SpecialName]
    public void SetItem(int index, T0 value)
    {
        // Example: with Count 2, SetItem(4, x) pads three nulls to reach Count 5, then stores x at
        // index 4. A negative index leaves the list unchanged, and the List indexer then throws.
        this.PadTo(index + 1);
        base[index] = value;
    }

    public void PadTo(int size)
    {
        int count = this.Count;
        if (count < size)
        {
            // The new array's elements all start as null because T0 is a reference type.
            base.AddRange(new T0[size - count]);
        }
    }
}
