/*
 * Keeps one string taken from an XML element node: construction loads it at once, the other
 * override hands it back to a node, and each step then defers to the base class.
 */
using System;

internal class TextLineFormatSettings : ArchivableObject
{
    internal string text = String.Empty;
    internal TextLineFormatSettings(XmlElementNode node)
    {
        Load(node) ;
    }
    internal override void Load(XmlElementNode node)
    {
        int key = 15;
        text = node.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), String.Empty, String.Empty);
        base.Load(node);
    }

    internal override void __n5feceb66ffc86f38d952786c(XmlElementNode node)
    {
        int key = 12;
        // Passes the current text to the node; the base class then handles the rest.
        node.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), String.Empty, text, String.Empty);
        base.__n5feceb66ffc86f38d952786c(node);
    }
}
