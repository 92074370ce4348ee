internal partial class RecordRegistry : XmlPart
{
    public RecordRegistry(PresentationPackage _effect) : base(_effect)
    {
    }
    /// <summary>
    /// Fills one static registry that all instances share and that enumList returns; ElementNode is
    /// passed as the default type, and every registration uses the same first-argument string,
    /// built from key 1.
    /// </summary>
    static RecordRegistry()
    {
        int key = 1;
        RecordRegistry.pon = new ElementConstructorRegistry((string)null);
        RecordRegistry.pon = new ElementConstructorRegistry(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), typeof(ElementNode));
        // Every name in SlideWriter.SecondaryNames maps to SlideWriter, while each call below
        // registers a single name for one element type.
        RecordRegistry.pon.RegisterNames(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), SlideWriter.SecondaryNames, typeof(SlideWriter));
        RecordRegistry.pon.RegisterConstructor(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), AnimationElement.izi, typeof(AnimationElement));
        RecordRegistry.pon.RegisterConstructor(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), ReferenceElement.ReferenceTag, typeof(ReferenceElement));
        RecordRegistry.pon.RegisterConstructor(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), EffectXmlElement.ResolvedLabel, typeof(EffectXmlElement));
        RecordRegistry.pon.RegisterConstructor(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), ExtensionElement.rjc, typeof(ExtensionElement));
        RecordRegistry.pon.RegisterConstructor(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), XmlElementNode.DefaultNamespace, typeof(XmlElementNode));
        RecordRegistry.pon.RegisterConstructor(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), EmphasisEffectType.syi, typeof(EmphasisEffectType));
    }
    /// <summary>
    /// Returning the static field means every instance resolves names through the same registry, so
    /// any change to it affects all of them.
    /// </summary>
    protected override ElementConstructorRegistry enumList
    {
        get
        {
            return RecordRegistry.pon;
        }
    }
}
