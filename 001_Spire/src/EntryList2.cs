/*
 * Keeps an ordered list of AnimationEntry objects that are loaded from child elements of an
 * element node and can be saved back to an element. WriteTo does the loading: it finds matching
 * child nodes and builds one entry from each. The other override does the saving: it creates a
 * child node for each entry and has that entry fill it.
 */
using System.Collections;
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class EntryList2 : EffectSerializerBase, IEnumerable
{
    internal ArrayList items = new ArrayList();

    internal override void WriteTo(ElementNode element)
    {
        ElementNode[] array = element.bbj(AnimationEffectCollection.b("", 15), AnimationEffectCollection.b("", 15));

        // Clearing first means a repeated load replaces the previous entries rather than adding to
        // them.
        this.items.Clear();

        if (array.Length != 0)
        {
            foreach (ElementNode xml in array)
            {
                this.items.Add(new AnimationEntry(xml));
            }
        }
    }

    internal override void __n5feceb66ffc86f38d952786c(ElementNode element)
    {
        foreach (AnimationEntry col in this)
        {
            // A new child is created for each entry, so the output has one child per entry, in
            // list order.
            ElementNode child2 = element.__n7902699be42c8a8e46fbbb45(AnimationEffectCollection.b("", 12), AnimationEffectCollection.b("", 12));

            col.jut(child2);
        }
    }

    /// <summary>
    /// Gets the number of entries.
    /// </summary>
    public int Count
    {
        get
        {
            return items.Count;
        }
    }


    /// <summary>
    /// Gets the <see cref="AnimationEntry"/> at the specified index.
    /// </summary>
    public AnimationEntry this[int index]
    {
        get
        {
            return (AnimationEntry)items[index];
        }
    }

    #region IEnumerable Members

    /// <summary>
    /// Returns the position the entry was stored at, as ArrayList.Add does.
    /// </summary>
    internal int Add(AnimationEntry col)
    {
        return items.Add(col);
    }

    public System.Collections.IEnumerator GetEnumerator()
    {
        return ((IEnumerable)items).GetEnumerator();
    }

    #endregion
}
