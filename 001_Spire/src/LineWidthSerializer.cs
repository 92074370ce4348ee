/*
 * Reads and writes one integer attribute on a child element whose name the static constructor
 * resolves once into ItemName. ReadWidth steps into that child and stores the value in Width, and
 * WriteWidth creates the child and writes Width. Both calls pass 100, the same value the field
 * starts with.
 */
using Spire.Presentation.Collections;

class LineWidthSerializer
{
    internal static string ItemName;

    internal void ReadWidth(ElementNode node)
    {
        int nameIndex = 7;
        // Reassigning node makes the attribute read happen on the child, not on the parent that
        // was passed in.
        node = node.GetChildElement(ItemName, node.NamespaceURI);
        Width = node.GetIntAttribute(AnimationEffectCollection.DecryptString("", nameIndex), "", 100);
    }
    internal void WriteWidth(ElementNode node)
    {
        int nameIndex = 8;
        node = node.AppendChildElement(ItemName, node.NamespaceURI);
        node.SetIntAttribute(AnimationEffectCollection.DecryptString("", nameIndex), "", Width, 100);


    }
    static LineWidthSerializer()
    {
        int nameIndex = 4;

        ItemName = AnimationEffectCollection.DecryptString("", nameIndex);
    }

    /// <summary>
    /// Starts at 100, so WriteWidth has a value to write even when ReadWidth was never called.
    /// </summary>
    internal int Width = 100;
}
