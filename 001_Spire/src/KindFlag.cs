/*
 * A boolean flag whose element name depends on the FlagKind it was built for. The constructor
 * chooses ValueName once, and ReadEnabled and WriteEnabled then use it to find or create that
 * child element.
 */
using Spire.Presentation.Collections;

internal class KindFlag
{
    /// <summary>
    /// Kind is readonly, so an instance always targets the same element; build a new KindFlag for
    /// another kind.
    /// </summary>
    internal readonly FlagKind Kind;

    internal string ValueName;

    internal bool Enabled = true;

    /// <summary>
    /// A FlagKind outside the seven listed cases leaves ValueName null, and that null is then
    /// passed on as the element name.
    /// </summary>
    internal KindFlag(FlagKind kind)
    {
        int key = 11;
        this.Kind = kind;
        switch (this.Kind)
        {
            case FlagKind.Fourth:
                this.ValueName = AnimationEffectCollection.b("", key);
                break;
            case FlagKind.Third:
                this.ValueName = AnimationEffectCollection.b("", key);
                break;
            case FlagKind.First:
                this.ValueName = AnimationEffectCollection.b("", key);
                break;
            case FlagKind.Sixth:
                this.ValueName = AnimationEffectCollection.b("", key);
                break;
            case FlagKind.Fifth:
                this.ValueName = AnimationEffectCollection.b("", key);
                break;
            case FlagKind.Second:
                this.ValueName = AnimationEffectCollection.b("", key);
                break;
            case FlagKind.Seventh:
                this.ValueName = AnimationEffectCollection.b("", key);
                break;
        }
    }

    internal void ReadEnabled(ElementNode node)
    {
        node = node.bbg(this.ValueName, node.NamespaceURI);
        // True is both the default passed to the read and the field's initial value.
        this.Enabled = node.__nd4735e3a265e16eee03f5971(AnimationEffectCollection.b("", 13), "", true);
    }

    internal void WriteEnabled(ElementNode node)
    {
        node = node.__n7902699be42c8a8e46fbbb45(this.ValueName, node.NamespaceURI);
        node.bbg(AnimationEffectCollection.b("", 6), "", this.Enabled);
    }
}
