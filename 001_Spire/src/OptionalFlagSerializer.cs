/// <summary>
/// Keeps one bool, IsEnabled, for a child element named by ElementName. ReadFlag takes it from an
/// attribute, and WriteFlag writes it back.
/// </summary>
class OptionalFlagSerializer
{
    internal static string ElementName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 4);

    /// <summary>
    /// IsEnabled starts true, so a flag written before any read is written as true.
    /// </summary>
    internal bool IsEnabled = true;
    internal void ReadFlag(ElementNode node)
    {
        node = node.bbg(ElementName, node.NamespaceURI);

        IsEnabled = node.__nd4735e3a265e16eee03f5971(Spire.Presentation.Collections.AnimationEffectCollection.b("", 17), "", true);
    }

    internal void WriteFlag(ElementNode node)
    {
        node = node.__n7902699be42c8a8e46fbbb45(ElementName, node.NamespaceURI);

        node.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", 11), "", IsEnabled);
    }
}
