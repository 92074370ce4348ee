/*
 * Moves a Stage value to and from a textual attribute on a named child element. ItemNames is the
 * table that maps between the enum's integers and names.
 */
using Spire.Presentation.Collections;

internal class ItemListHolder
{
    internal Stage Item;

    internal static string ElementName;

    internal static readonly NamedIndexList ItemNames;

    internal void ReadItem(ElementNode node)
    {
        node = node.bbg(ItemListHolder.ElementName, node.NamespaceURI);
        // The index returned from the table lookup, with 0 as the default, is cast straight to
        // Stage. Stage values must therefore match positions in ItemNames.
        this.Item = (Stage)node.bbg(ItemListHolder.ItemNames, AnimationEffectCollection.b("", 6), "", 0);
    }

    internal void WriteItem(ElementNode node)
    {
        node = node.__n7902699be42c8a8e46fbbb45(ItemListHolder.ElementName, node.NamespaceURI);
        node.bbi(ItemListHolder.ItemNames, AnimationEffectCollection.b("", 14), "", (int)this.Item);
    }

    static ItemListHolder()
    {
        string[] names = new string[3];
        int key = 10;
        names[0] = AnimationEffectCollection.b("", key);
        names[1] = AnimationEffectCollection.b("", key);
        names[2] = AnimationEffectCollection.b("", key);
        // The table has three entries, at positions 0 to 2.
        ItemListHolder.ItemNames = new NamedIndexList(names);
        ItemListHolder.ElementName = AnimationEffectCollection.b("", key);
    }
}
