/*
 * Follows the same pattern as BoolAttributeSerializer under other names. It holds one boolean,
 * starting true, which ReadEnabledFlag loads from a named child and WriteEnabledFlag stores in a
 * child it creates.
 */
using Spire.Presentation.Collections;

internal class EnabledFlagSerializer
{
    internal static string EnabledFlagName = AnimationEffectCollection.b("", 0);

    internal bool EnabledFlag = true;

    public EnabledFlagSerializer()
    {
    }

    internal void ReadEnabledFlag(ElementNode node)
    {
        node = node.bbg(EnabledFlagName, node.NamespaceURI);
        // The true argument mirrors the field's initial value.
        EnabledFlag = node.__nd4735e3a265e16eee03f5971(AnimationEffectCollection.b("", 18), "", true);
    }

    internal void WriteEnabledFlag(ElementNode node)
    {
        node = node.__n7902699be42c8a8e46fbbb45(EnabledFlagName, node.NamespaceURI);
        node.bbg(AnimationEffectCollection.b("", 17), "", EnabledFlag, true);
    }
}
