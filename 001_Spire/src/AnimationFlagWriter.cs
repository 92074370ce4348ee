/// <summary>
/// Reads and writes the IsVisible flag through the node looked up or produced for FlagNodeName.
/// </summary>
internal class AnimationFlagWriter
{
    internal static string FlagNodeName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 15);

    internal void ReadFlag(ElementNode node)
    {
        node = node.bbg(FlagNodeName, node.NamespaceURI);

        IsVisible = node.__nd4735e3a265e16eee03f5971(
            Spire.Presentation.Collections.AnimationEffectCollection.b("", 3), "", true);
    }

    internal void WriteFlag(ElementNode node)
    {
        node = node.__n7902699be42c8a8e46fbbb45(FlagNodeName, node.NamespaceURI);

        node.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", 5), "", IsVisible);
    }

    /// <summary>
    /// Starts true, the same value ReadFlag passes as the last argument of its read call.
    /// </summary>
    internal bool IsVisible = true;
}
