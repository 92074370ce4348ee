/*
 * Keeps an ordered list of AnimationTiming2 objects. WriteTo rebuilds the list from an element's
 * child nodes, and __n5feceb66ffc86f38d952786c emits one child node per timing before calling the
 * base version. The enumerator, Count and indexer all read the directly exposed Items list.
 */
using Spire.Presentation.Collections;
using System.Collections;

internal class AnimationTimingCollection : EffectSerializerBase, IEnumerable
{
    // Fields
    internal ArrayList Items = new ArrayList();

    // Methods
    internal override void WriteTo(ElementNode element)
    {
        int num = 0x11;
        ElementNode[] lst = element.bbj(AnimationEffectCollection.b("", num), AnimationEffectCollection.b("", num));
        // Clearing first makes a repeated load replace the list rather than append to it.
        this.Items.Clear();
        // An element with no matching children leaves the list empty and returns before
        // base.WriteTo runs.
        if (lst.Length == 0)
        {
            return;
        }
        foreach (ElementNode node in lst)
        {
            // The AnimationTiming2 constructor loads Level and Weight from each node.
            this.Items.Add(new AnimationTiming2(node));
        }
        base.WriteTo(element);
    }

    internal override void __n5feceb66ffc86f38d952786c(ElementNode element)
    {
        int num = 4;
        foreach (AnimationTiming2 timing in this)
        {
            ElementNode child = element.__n7902699be42c8a8e46fbbb45(AnimationEffectCollection.b("", num), AnimationEffectCollection.b("", num));
            timing.SaveSettings(child);
        }
        base.__n5feceb66ffc86f38d952786c(element);
    }

    public IEnumerator GetEnumerator()
    {
        return this.Items.GetEnumerator();
    }

    internal int Add(AnimationTiming2 timing)
    {
        return this.Items.Add(timing);
    }

    public int Count
    {
        get
        {
            return this.Items.Count;
        }
    }

    public AnimationTiming2 this[int index]
    {
        get
        {
            // Items is a plain ArrayList, so this cast throws InvalidCastException if anything
            // other than an AnimationTiming2 was added to it directly.
            return (AnimationTiming2)this.Items[index];
        }
    }
}
