/*
 * Holds one boolean, starting true, which ReadBoolValue loads from a named child of the given node
 * and WriteBoolValue stores into a child it creates under that node.
 */
using Spire.Presentation.Collections;

internal class BoolAttributeSerializer
{
    internal static string BoolAttributeName = AnimationEffectCollection.b("", 13);

    internal bool IsEnabled = true;

    public BoolAttributeSerializer()
    {
    }

    internal void ReadBoolValue(ElementNode node)
    {
        node = node.bbg(BoolAttributeName, node.NamespaceURI);
        // The true argument matches the field's initial value.
        IsEnabled = node.__nd4735e3a265e16eee03f5971(AnimationEffectCollection.b("", 7), "", true);
    }

    internal void WriteBoolValue(ElementNode node)
    {
        node = node.__n7902699be42c8a8e46fbbb45(BoolAttributeName, node.NamespaceURI);
        node.bbg(AnimationEffectCollection.b("", 17), "", IsEnabled, true);
    }
}
