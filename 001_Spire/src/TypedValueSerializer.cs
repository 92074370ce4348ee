/// <summary>
/// Keeps a TriKind value for a child element named by ElementName. It is read and written through
/// the ValidNames list, which maps between the stored attribute and an int that is cast to and from
/// TriKind.
/// </summary>
class TypedValueSerializer
{
    internal static string ElementName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 12);

    internal TriKind Value;
    internal static readonly NamedIndexList ValidNames = new NamedIndexList(new string[] { Spire.Presentation.Collections.AnimationEffectCollection.b("", 12), Spire.Presentation.Collections.AnimationEffectCollection.b("", 12), Spire.Presentation.Collections.AnimationEffectCollection.b("", 12) });
    internal void ReadValue(ElementNode node)
    {
        node = node.bbg(ElementName, node.NamespaceURI);

        // The read goes through ValidNames with a default of 0. The int result is cast straight to
        // TriKind without any range check.
        Value = (TriKind)node.bbg(ValidNames, Spire.Presentation.Collections.AnimationEffectCollection.b("", 18), "", 0);
    }

    internal void WriteValue(ElementNode node)
    {
        node = node.__n7902699be42c8a8e46fbbb45(ElementName, node.NamespaceURI);

        // Value is cast back to int before the lookup in ValidNames, so the written form depends
        // on TriKind's numeric values.
        node.bbi(ValidNames, Spire.Presentation.Collections.AnimationEffectCollection.b("", 3), "", (int)Value);
    }
}
