/*
 * Keeps an ordered list of ExtensionEntry objects. WriteTo rebuilds the list from an element's
 * child nodes, and __n5feceb66ffc86f38d952786c writes the entries back under one container node.
 * Neither method calls its base class version.
 */
using Spire.Presentation.Collections;
using System.Collections;

internal class EffectStepCollection : EffectSerializerBase, IEnumerable
{
    // Fields
    private ArrayList entries = new ArrayList();

    // Methods
    internal override void WriteTo(ElementNode element)
    {
        int num = 4;
        ElementNode[] lst = element.bbj(AnimationEffectCollection.b("", num), AnimationEffectCollection.b("", num));
        // Clearing before the loop makes each load replace the list, and an element with no
        // matching children leaves it empty.
        this.entries.Clear();
        for (int i = 0; i < lst.Length; i++)
        {
            ElementNode node = lst[i];
            this.entries.Add(new ExtensionEntry(node));
        }
    }

    internal override void __n5feceb66ffc86f38d952786c(ElementNode element)
    {
        int num = 0x11;
        // An empty collection writes nothing, not even the container node.
        if (this.Count > 0)
        {
            // Reassigning element makes each entry's child node nest inside the new container
            // rather than beside it.
            element = element.__n7902699be42c8a8e46fbbb45(AnimationEffectCollection.b("", num), AnimationEffectCollection.b("", num));
            foreach (ExtensionEntry entry in this)
            {
                ElementNode child = element.__n7902699be42c8a8e46fbbb45(AnimationEffectCollection.b("", num), AnimationEffectCollection.b("", num));
                entry.__n5feceb66ffc86f38d952786c(child);
            }
        }
    }

    public IEnumerator GetEnumerator()
    {
        return this.entries.GetEnumerator();
    }

    internal int Add(ExtensionEntry entry)
    {
        return this.entries.Add(entry);
    }

    public int Count
    {
        get
        {
            return this.entries.Count;
        }
    }

    public ExtensionEntry this[int index]
    {
        get
        {
            // ArrayList throws ArgumentOutOfRangeException for an index outside 0 to Count - 1.
            return (ExtensionEntry)this.entries[index];
        }
    }
}
