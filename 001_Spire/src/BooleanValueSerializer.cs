/// <summary>
/// Keeps one bool, IsPresent, for a child element named by ValueName. ReadBoolean takes it from an
/// attribute of that child, and WriteBoolean writes it back to the same child.
/// </summary>
class BooleanValueSerializer
{
    internal static string ValueName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 8);

    /// <summary>
    /// IsPresent starts true, so an instance written before any read writes true.
    /// </summary>
    internal bool IsPresent = true;
    internal void ReadBoolean(ElementNode node)
    {
        node = node.bbg(ValueName, node.NamespaceURI);

        IsPresent = node.__nd4735e3a265e16eee03f5971(Spire.Presentation.Collections.AnimationEffectCollection.b("", 14), "", true);
    }

    internal void WriteBoolean(ElementNode node)
    {
        node = node.__n7902699be42c8a8e46fbbb45(ValueName, node.NamespaceURI);

        // Unlike the read, the write passes one extra true argument after IsPresent.
        node.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", 8), "", IsPresent, true);
    }
}
