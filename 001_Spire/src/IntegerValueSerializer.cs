/// <summary>
/// Keeps one int, Value, for a child element named by ElementName. ReadValue takes it from an
/// attribute of that child, and WriteValue writes it back.
/// </summary>
class IntegerValueSerializer
{
    internal static string ElementName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 13);

    internal int Value;
    internal void ReadValue(ElementNode node)
    {
        node = node.bbg(ElementName, node.NamespaceURI);

        // The read passes 0 as its last argument, and Value is overwritten on each call.
        Value = node.bbi(Spire.Presentation.Collections.AnimationEffectCollection.b("", 0), "", 0);
    }

    internal void WriteValue(ElementNode node)
    {
        node = node.__n7902699be42c8a8e46fbbb45(ElementName, node.NamespaceURI);

        node.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", 5), "", Value);
    }
}
