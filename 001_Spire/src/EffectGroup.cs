/*
 * Keeps an ordered list of AnimationBehaviorElement objects and moves it to and from an
 * ElementNode tree. WriteTo reads the matching child nodes of a node and rebuilds the list from
 * them. Save writes one new child node per element and lets each element fill in its own node.
 * Enumeration, Count and GetItem all go through the same ArrayList.
 */
using System.Collections;
using System.Reflection;
using Spire.Presentation.Collections;

[DefaultMember("Item")]
internal class EffectGroup : EffectSerializerBase, IEnumerable
{
    private ArrayList effects = new ArrayList();

    internal EffectGroup()
    {
        this.sourceName = AnimationEffectCollection.b("", 12);
    }

    internal override void WriteTo(ElementNode node)
    {
        ElementNode[] nodes = node.SelectNodes(AnimationEffectCollection.b("", 3), AnimationEffectCollection.b("", 3));
        // The list is cleared first, so calling this again replaces the earlier contents instead
        // of adding to them.
        this.effects.Clear();
        foreach (ElementNode child in nodes)
        {
            this.effects.Add(new AnimationBehaviorElement(child));
        }
    }

    internal override void Save(ElementNode node)
    {
        // With no elements the method returns before appending anything, so an empty group adds no
        // child nodes.
        if (this.Count() == 0)
        {
            return;
        }
        foreach (AnimationBehaviorElement current in this)
        {
            // Child nodes are appended in list order, so the saved order follows the order of Add
            // calls.
            ElementNode child = node.AppendChild(AnimationEffectCollection.b("", 0x10), AnimationEffectCollection.b("", 0x10));
            current.Save(child);
        }
    }

    public int Count() => 
        this.effects.Count;

    public AnimationBehaviorElement GetItem(int index) => 
        (AnimationBehaviorElement) this.effects[index];

    internal int Add(AnimationBehaviorElement effect) => 
        this.effects.Add(effect);

    internal void Clear()
    {
        this.effects.Clear();
    }

    public IEnumerator GetEnumerator() => 
        this.effects.GetEnumerator();
}
