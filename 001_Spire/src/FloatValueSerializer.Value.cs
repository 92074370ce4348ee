partial class FloatValueSerializer
{
    /// <summary>
    /// Both methods resolve this child before touching an attribute, so the read and the write act
    /// on the same element.
    /// </summary>
    internal static string ElementName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 2);

    /// <summary>
    /// Only WriteValue reads Value. As a float field it is 0f until something assigns it.
    /// </summary>
    internal float Value;
    internal void InitializeValue(ElementNode node)
    {
        node = node.bbg(ElementName, node.NamespaceURI);

        node.__n4b227777d4dd1fc61c6f884f(Spire.Presentation.Collections.AnimationEffectCollection.b("", 9), "", 0f);
    }

    internal void WriteValue(ElementNode node)
    {
        // The write resolves the child with a different call than InitializeValue's bbg. Value is
        // written with float.NaN as the final argument.
        node = node.__n7902699be42c8a8e46fbbb45(ElementName, node.NamespaceURI);

        node.bbi(Spire.Presentation.Collections.AnimationEffectCollection.b("", 5), "", Value, float.NaN);
    }
}
