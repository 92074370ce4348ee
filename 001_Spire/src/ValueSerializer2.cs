/*
 * Wraps one extension element inside a child element whose name the static constructor resolves
 * once into ValueTag. ReadValue steps into that child and keeps its inner element, and WriteValue
 * rebuilds the child and appends the stored element if there is one.
 */
using Spire.Presentation.Collections;

class ValueSerializer2
{
    internal ExtensionElement ValueNode;
    internal static string ValueTag;

    internal void ReadValue(ElementNode node)
    {
        int nameIndex = 13;

        node = node.GetChildElement(ValueTag, node.NamespaceURI);
        // The explicit cast throws InvalidCastException if the found element is not an
        // ExtensionElement; a null result passes through unchanged.
        ValueNode = (ExtensionElement)node.GetChildElement(AnimationEffectCollection.DecryptString("", nameIndex), node.NamespaceURI);
    }
    internal void WriteValue(ElementNode node)
    {
        // The wrapper is created before the null check, so a null ValueNode still leaves an empty
        // wrapper in the output.
        node = node.AppendChildElement(ValueTag, node.NamespaceURI);
        if (ValueNode != null)
                node.AppendChild(ValueNode);


    }
    static ValueSerializer2()
    {
        int nameIndex = 16;

        ValueTag = AnimationEffectCollection.DecryptString("", nameIndex);
    }
}
