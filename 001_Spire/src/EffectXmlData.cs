/// <summary>
/// Reads and writes one element's effect data: WriteElement fills the base fields, an optional
/// child element, a Kind looked up through kindNames, and the Target and Source strings, and the
/// save override writes them back in the same order.
/// </summary>
internal class EffectXmlData : EffectBase {
    private ElementNode innerElement;
    internal string Target;
    internal string Source;
    private static readonly NamedIndexList kindNames;
    /// <summary>
    /// Stays -1 until WriteElement runs, so an unread effect saves -1.
    /// </summary>
    internal TimingKind2 Kind = (TimingKind2)(-1);
    internal EffectXmlData() {
    }
    internal override void WriteElement(ElementNode A_0) {
        LoadFromXml(A_0, "", A_0.NamespaceURI);
        innerElement = A_0.bbg("", A_0.NamespaceURI);
        // Casting through sbyte keeps a -1 result as -1 in TimingKind2.
        Kind = (TimingKind2)(sbyte)A_0.bbg(kindNames, "", "", -1);
        Target = A_0.__nd4735e3a265e16eee03f5971("", "", (string)null);
        Source = A_0.__nd4735e3a265e16eee03f5971("", "", (string)null);
    }
    internal override void __n5feceb66ffc86f38d952786c(ElementNode A_0) {
        SaveToXml(A_0, "", A_0.NamespaceURI);
        // A null child is skipped, so nothing extra is appended.
        if (innerElement != null) {
            A_0.AppendChild(innerElement);
        }
        A_0.bbg(kindNames, "", "", (int)(sbyte)Kind, -1);
        A_0.SetAttribute("", "", Target);
        A_0.SetAttribute("", "", Source);
    }
    static EffectXmlData() {
        kindNames = new NamedIndexList(new string[] { Spire.Presentation.Collections.AnimationEffectCollection.b("", 15), Spire.Presentation.Collections.AnimationEffectCollection.b("", 15), Spire.Presentation.Collections.AnimationEffectCollection.b("", 15) });
    }
}
