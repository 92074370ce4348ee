/*
 * Wraps the timing element of an animation part and caches its three optional children: the main
 * effect sequence, the interactive sequence and the exclusive list. The Get methods return the
 * cached child, or null if it was neither loaded nor created. The Ensure methods create the child
 * on first call, append it to this element and return that same instance afterwards. LoadChildren
 * fills the caches from existing child elements, so after loading, Ensure reuses a child already
 * in the document instead of adding another.
 */
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;
using System.Xml;
internal class AnimationTiming :
        PartElement
{
    private EffectCollection mainSequence;
    private InteractiveSequence interactiveSequence;
    private ExclusiveList exclusiveList;
    internal static readonly string EmptyValue = AnimationEffectCollection.b("", 16);
    public AnimationTiming(string prefix, string localName, string namespaceUri, XmlDocument document) :
            base(prefix, localName, namespaceUri, document)
    {
    }

    public EffectCollection GetMainSequence()
    {
        return this.mainSequence;
    }

    public InteractiveSequence GetInteractiveSequence()
    {
        return this.interactiveSequence;
    }

    public ExclusiveList GetExclusiveList()
    {
        return this.exclusiveList;
    }

    /// <summary>
    /// A created child goes to the end of the child list, so the order of these children in the
    /// output follows the order of the first Ensure calls.
    /// </summary>
    public EffectCollection EnsureMainSequence()
    {
        if (this.mainSequence == null)
        {
            this.mainSequence = new EffectCollection(this.Prefix, EffectCollection.ItemTag, this.NamespaceURI, this.Document);
            this.AppendChild(this.mainSequence);
        }
        return this.mainSequence;
    }

    public InteractiveSequence EnsureInteractiveSequence()
    {
        if (this.interactiveSequence == null)
        {
            this.interactiveSequence = new InteractiveSequence(this.Prefix, InteractiveSequence.lpm, this.NamespaceURI, this.Document);
            this.AppendChild(this.interactiveSequence);
        }
        return this.interactiveSequence;
    }

    public ExclusiveList EnsureExclusiveList()
    {
        if (this.exclusiveList == null)
        {
            this.exclusiveList = new ExclusiveList(this.Prefix, ExclusiveList.hxo, this.NamespaceURI, this.Document);
            this.AppendChild(this.exclusiveList);
        }
        return this.exclusiveList;
    }

    /// <summary>
    /// Only the first node returned for each tag is kept, and if that node is not of the expected
    /// type the as cast leaves the field null; the caches are set before base.LoadChildren runs.
    /// </summary>
    internal override void LoadChildren()
    {
        string namespaceUri = this.NamespaceURI;
        ElementNode[] nodes = this.bbj(EffectCollection.ItemTag, namespaceUri);
        if (nodes.Length > 0)
            this.mainSequence = nodes[0] as EffectCollection;
        nodes = this.bbj(InteractiveSequence.lpm, namespaceUri);
        if (nodes.Length > 0)
            this.interactiveSequence = nodes[0] as InteractiveSequence;
        nodes = this.bbj(ExclusiveList.hxo, namespaceUri);
        if (nodes.Length > 0)
            this.exclusiveList = nodes[0] as ExclusiveList;
        base.LoadChildren();
    }

}
