/// <summary>
/// Round-trips a single enumerated value, stored as an integer-coded attribute on a child element.
/// The read and write sides share the same child name and the same six-entry AttributeNames list,
/// so the integer maps the same way in both directions.
/// </summary>
internal class ExtensionHandler
{
    internal ChartType2 ExtensionMarker;

    internal static string NamespaceUri;

    internal static readonly NamedIndexList AttributeNames;

    static ExtensionHandler()
    {
        string[] names;
        int key = 8;

        NamespaceUri = Spire.Presentation.Collections.AnimationEffectCollection.b("", key);
        names = new string[]
        {
            Spire.Presentation.Collections.AnimationEffectCollection.b("", key),
            Spire.Presentation.Collections.AnimationEffectCollection.b("", key),
            Spire.Presentation.Collections.AnimationEffectCollection.b("", key),
            Spire.Presentation.Collections.AnimationEffectCollection.b("", key),
            Spire.Presentation.Collections.AnimationEffectCollection.b("", key),
            Spire.Presentation.Collections.AnimationEffectCollection.b("", key)
        };
        AttributeNames = new NamedIndexList(names);
    }

    internal void ReadExtension(ElementNode node)
    {
        int key = 0;
        // Moves to the child element first, so the attribute is read from that child and not from
        // the node passed in.
        node = node.bbg(NamespaceUri, node.NamespaceURI);
        ExtensionMarker = (ChartType2)node.bbg(AttributeNames, Spire.Presentation.Collections.AnimationEffectCollection.b("", key), "", 1);
    }

    internal void WriteExtension(ElementNode node)
    {
        int key = 6;
        node = node.__n7902699be42c8a8e46fbbb45(NamespaceUri, node.NamespaceURI);
        // The enum is cast to int for writing, matching the cast back to ChartType2 on read.
        node.bbi(AttributeNames, Spire.Presentation.Collections.AnimationEffectCollection.b("", key), "", (int)ExtensionMarker);
    }
}
