using System;
using System.Collections.Generic;
using MellaRio.Core;

/// <summary>
/// Represents clonable list.
/// </summary>
/// <typeparam name="T">Class type.</typeparam>
internal class CloneableList<T> : List<T>, ICloneParent where T: class
{
    /// <summary>
    /// Initializes a new instance of the <see cref="CloneableList&lt;T&gt;"/> class.
    /// </summary>
    public CloneableList()
    {
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="CloneableList&lt;T&gt;"/> class.
    /// </summary>
    /// <param name="collection">Collection.</param>
    public CloneableList(ICollection<T> collection)
        :base(collection)
    {
    }

    /// <summary>
    /// Creates copy.
    /// </summary>
    /// <returns>Copy.</returns>
    public object CloneElements()
    {
        CloneableList<T> retValue = new CloneableList<T>();

        foreach (T item in this)
        {
            T addItem = item;

            // Items that are not ICloneable are added as the same reference, so both lists share
            // them.
            if (item is ICloneable)
                addItem = (T)((ICloneable)item).Clone();

            retValue.Add(addItem);
        }

        return retValue;
    }
    /// <summary>
    /// Creates copy.
    /// </summary>
    /// <param name="parent">Parent object.</param>
    /// <returns> copy.</returns>
    public object Clone(object parent)
    {
    
            CloneableList<T> retValue = new CloneableList<T>();

            foreach (T item in this)
            {
                T addItem = item;

                // Items that are not ICloneParent are shared by reference. The others are cloned
                // with the given parent passed through.
                ICloneParent cloneParent = addItem as ICloneParent;

                if (cloneParent != null)
                    addItem = (T)cloneParent.Clone(parent);

                retValue.Add(addItem);
            }

            return retValue;
        
    }

    /// <summary>
    /// Gets or sets element with specified index.
    /// </summary>
    /// <param name="index">Index.</param>
    /// <returns>Element.</returns>
    public new T this[int index]
    {
        get
        {
            // An out-of-range read returns null instead of throwing. Slots padded by Extend also
            // read as null.
            if (index < 0 || index >= Count)
                return null;
            return base[index];
        }
        set
        {
            // Grows the list so that index becomes valid. For example, with Count 2, setting [5]
            // pads indices 2..5 with nulls and then overwrites 5.
            Extend(index + 1);
            base[index] = value;
        }
    }

    /// <summary>
    /// Ensures the capacity.
    /// </summary>
    /// <param name="capacity">Required capacity.</param>
    public void Extend(int capacity)
    {
        int count = this.Count;
        if (count < capacity)
            AddRange(new T[capacity - count]);
    }
}
