/*
 * Converts an ItemElement value to and from a named attribute on a child element. It uses a
 * five-entry name table built once in the static constructor.
 */
using Spire.Presentation.Collections;

internal class NamedItemHolder
{
    internal ItemElement Item;

    internal static string ItemElementName;

    internal static readonly NamedIndexList ItemNames;

    internal void ReadItem(ElementNode node)
    {
        node = node.bbg(NamedItemHolder.ItemElementName, node.NamespaceURI);
        // The looked-up index, with 0 as the default, is cast straight to ItemElement. Enum values
        // must therefore stay aligned with table positions 0 to 4.
        this.Item = (ItemElement)node.bbg(NamedItemHolder.ItemNames, AnimationEffectCollection.b("", 14), "", 0);
    }

    internal void WriteItem(ElementNode node)
    {
        node = node.__n7902699be42c8a8e46fbbb45(NamedItemHolder.ItemElementName, node.NamespaceURI);
        // Unlike the write in ItemListHolder, this call also passes 0 after the value.
        node.bbg(NamedItemHolder.ItemNames, AnimationEffectCollection.b("", 17), "", (int)this.Item, 0);
    }

    static NamedItemHolder()
    {
        string[] names = new string[5];
        int key = 13;
        names[0] = AnimationEffectCollection.b("", key);
        names[1] = AnimationEffectCollection.b("", key);
        names[2] = AnimationEffectCollection.b("", key);
        names[3] = AnimationEffectCollection.b("", key);
        names[4] = AnimationEffectCollection.b("", key);
        NamedItemHolder.ItemNames = new NamedIndexList(names);
        NamedItemHolder.ItemElementName = AnimationEffectCollection.b("", key);
    }
}
