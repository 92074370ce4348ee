/*
 * Keeps one boolean that is stored as an attribute of a named child element. Reading steps into
 * that child through bbg, and writing steps into the node that __n7902699be42c8a8e46fbbb45 returns
 * for the same name.
 */
using Spire.Presentation.Collections;

internal class AutoTitleDeletedHolder
{
    internal const string AutoTitleDeletedName = "autoTitleDeleted";

    internal bool AutoTitleDeleted = true;

    internal void ReadAutoTitleDeleted(ElementNode node)
    {
        node = node.bbg(AnimationEffectCollection.b("", 15), node.NamespaceURI);
        // The default passed here is true, which matches the field's initial value.
        this.AutoTitleDeleted = node.__nd4735e3a265e16eee03f5971(AnimationEffectCollection.b("", 15), "", true);
    }

    internal void WriteAutoTitleDeleted(ElementNode node)
    {
        node = node.__n7902699be42c8a8e46fbbb45(AnimationEffectCollection.b("", 2), node.NamespaceURI);
        node.bbg(AnimationEffectCollection.b("", 2), "", this.AutoTitleDeleted);
    }
}
