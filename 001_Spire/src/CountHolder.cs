/*
 * Stores one integer read from an attribute of a named child element, with 0 as the default
 * argument. WriteCount writes it back into the node created under the same name.
 */
using System;
using Spire.Presentation.Collections;

internal class CountHolder
{
    internal int Count;

    internal static string ElementName;

    internal void ReadCount(ElementNode node)
    {
        node = node.bbg(CountHolder.ElementName, node.NamespaceURI);
        this.Count = node.bbi(AnimationEffectCollection.b("", 13), "", 0);
    }

    internal void WriteCount(ElementNode node)
    {
        node = node.__n7902699be42c8a8e46fbbb45(CountHolder.ElementName, node.NamespaceURI);
        node.bbg(AnimationEffectCollection.b("", 0), "", this.Count);
    }

    static CountHolder()
    {
        CountHolder.ElementName = AnimationEffectCollection.b("", 14);
    }
}
