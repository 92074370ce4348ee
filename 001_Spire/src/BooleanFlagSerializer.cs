partial class BooleanFlagSerializer
{
    internal static string ValueName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 9);

    /// <summary>
    /// HasValue starts true, so an instance that was never read writes true.
    /// </summary>
    internal bool HasValue = true;
    internal void ReadValue(ElementNode node)
    {
        node = node.bbg(ValueName, node.NamespaceURI);

        // The read passes true as its last argument, and the result overwrites HasValue on each
        // call.
        HasValue = node.__nd4735e3a265e16eee03f5971(Spire.Presentation.Collections.AnimationEffectCollection.b("", 0), "", true);
    }

    internal void WriteValue(ElementNode node)
    {
        // Writing resolves the child with a different call than the read side's bbg, then sets the
        // attribute on the node that call returns.
        node = node.__n7902699be42c8a8e46fbbb45(ValueName, node.NamespaceURI);

        node.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", 0), "", HasValue);
    }
}
