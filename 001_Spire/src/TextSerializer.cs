/*
 * Wraps one extension element inside a child element whose name the static constructor resolves
 * once into ValueName. ReadText steps into that child and keeps its inner element, and WriteText
 * rebuilds the child and appends the stored element if there is one.
 */
using Spire.Presentation.Collections;

class TextSerializer
{
    internal ExtensionElement Text;
    internal static string ValueName;

    internal void ReadText(ElementNode node)
    {
        int nameIndex = 14;

        node = node.GetChildElement(ValueName, node.NamespaceURI);
        // The explicit cast throws InvalidCastException if the found element is not an
        // ExtensionElement; a null result passes through unchanged.
        Text = (ExtensionElement)node.GetChildElement(AnimationEffectCollection.DecryptString("", nameIndex), node.NamespaceURI);
    }
    internal void WriteText(ElementNode node)
    {
        // The wrapper is always written, so a null Text produces an empty wrapper element.
        node = node.AppendChildElement(ValueName, node.NamespaceURI);

        if (Text != null)
        {
                node.AppendChild(Text);
        }
    }
    static TextSerializer()
    {
        int nameIndex = 1;
        ValueName = AnimationEffectCollection.DecryptString("", nameIndex);
    }
}
