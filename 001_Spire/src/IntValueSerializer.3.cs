internal partial class IntValueSerializer {
    /// <summary>
    /// Holds the integer read by ReadValue and written by WriteValue; WriteValue emits whatever is
    /// here, so set it first.
    /// </summary>
    internal int Value;
    internal static string NodeName;
    internal void ReadValue(ElementNode element) {
        // Rebinding element makes the attribute read come from the child named NodeName, not from
        // the element passed in.
        element = element.bbg(NodeName, element.NamespaceURI);
        Value = element.bbi(Spire.Presentation.Collections.AnimationEffectCollection.b("", 5), "", 0);
    }
    internal void WriteValue(ElementNode element) {
        element = element.__n7902699be42c8a8e46fbbb45(NodeName, element.NamespaceURI);
        element.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", 16), "", Value);
    }
    static IntValueSerializer() {
        NodeName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 8);
    }
}
